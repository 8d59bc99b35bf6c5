/*
 * Mutable error record pairing a component ID with an error ID. IsError is false only when both
 * hold their no-error values, NONE and OK, so a set component with an OK code still counts as an
 * error.
 */
namespace CA301UI
{
    public struct UIError
    {
        //============================================================
        // フィールド
        //============================================================
        // エラーコンポーネントID
        private ErrorComponentID m_componentID;
        // エラーコード
        private UIErrorID m_errorID;
        //============================================================
        // コンストラクタ
        //============================================================
        public UIError(ErrorComponentID _componentID, UIErrorID _errorID)
        {
            this.m_componentID = _componentID;
            this.m_errorID = _errorID;
        }

        //============================================================
        // プロパティ
        //============================================================
        // エラーかどうかのフラグ
        public bool IsError
        {
            get
            {
                // For example, NONE with OK gives false, while any other component, or any code
                // other than OK, gives true.
                if (this.m_componentID == ErrorComponentID.NONE && this.m_errorID == UIErrorID.OK)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public ErrorComponentID ComponentID
        {
            get { return this.m_componentID; }
            set { this.m_componentID = value; }
        }

        public UIErrorID ErrorID
        {
            get { return this.m_errorID; }
            set { this.m_errorID = value; }
        }

        //============================================================
        // 関数
        //============================================================
        public void SetError( ErrorComponentID componentID, UIErrorID errorID )
        {
            // Being a struct, a copy changes independently: setting an error on a copy leaves the
            // original as it was.
            this.m_componentID = componentID;
            this.m_errorID = errorID;
        }

        public void SetNoError()
        {
            // Resets both fields to the only pair that IsError treats as no error.
            this.m_componentID = ErrorComponentID.NONE;
            this.m_errorID = UIErrorID.OK;
        }
    }
}
