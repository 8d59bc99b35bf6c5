/*
 * Holds a component code and an error code as one value pair. Only the pair NONE and OK means no
 * error.
 */
namespace MovieUploaderForYouTube
{
    public struct UIError
    {
        private ErrorComponentID m_componentID;
        private UIErrorID m_errorID;

        public UIError(ErrorComponentID _componentID, UIErrorID _errorID)
        {
            m_componentID = _componentID;
            m_errorID = _errorID;
        }

        public bool IsError
        {
            get
            {
                // Both halves must match, so (NONE with any other error ID) or (another component
                // with OK) still counts as an error.
                if (m_componentID == ErrorComponentID.NONE && m_errorID == UIErrorID.OK)
                {
                    return false;
                }
                return true;
            }
        }

        public ErrorComponentID ComponentID
        {
            get { return m_componentID; }
            set { m_componentID = value; }
        }

        public UIErrorID ErrorID
        {
            get { return m_errorID; }
            set { m_errorID = value; }
        }

        /// <summary>
        /// This is a struct, so calling this on a copy leaves the original unchanged.
        /// </summary>
        public void SetError(ErrorComponentID componentID, UIErrorID errorID)
        {
            m_componentID = componentID;
            m_errorID = errorID;
        }

        /// <summary>
        /// Restores the one pair for which IsError is false.
        /// </summary>
        public void SetNoError()
        {
            m_componentID = ErrorComponentID.NONE;
            m_errorID = UIErrorID.OK;
        }
    }
}
