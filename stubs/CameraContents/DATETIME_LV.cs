/*
 * Stand-in for the camera-contents library (C3SUtilNameSpace): the level names of a capture-date
 * filter element's DateTimeLevel (1 year, 2 month, 3 day), as the web-upload view compares them.
 */
namespace C3SUtilNameSpace
{
    /// <summary>Values of IC3SUtilFilterElement.DateTimeLevel.</summary>
    public static class DATETIME_LV
    {
        public const int YEAR = 1;
        public const int MONTH = 2;
        public const int DAY = 3;
    }
}
