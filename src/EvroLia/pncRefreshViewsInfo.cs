/*
 * Payload of five independent bool flags, all false by default, plus an untyped DocCtrl object.
 */
namespace EvroLia
{
    public class pncRefreshViewsInfo
    {
        public bool Is2d { get; set; }
        public bool IsRebars { get; set; }
        public bool IsIfcMsrmnts { get; set; }
        public bool IsIfcWbs { get; set; }
        public bool IsIfcModel { get; set; }
        public object DocCtrl { get; set; }
    }
}
