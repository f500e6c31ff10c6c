/*
 * Payload holding one flag, ZoomExtends, which is false unless set.
 */
namespace EvroLia
{
    public class dncRefreshSheetInfo
    {
        public bool ZoomExtends {get; set;}
        public dncRefreshSheetInfo()
        {
            
        }
    }
}
