/*
 * Payload of two strings, PrevModule and CurrentModule, each null unless set.
 */
namespace EvroLia
{
    public class pncModulesInfo
    {
        public string PrevModule { get; set; }
        public string CurrentModule { get; set; }
    }
}
