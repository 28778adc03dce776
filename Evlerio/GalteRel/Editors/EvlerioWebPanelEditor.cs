/*
 * A web panel editor that adds nothing beyond an empty constructor to EvlerioBaseEditor.
 */
namespace Evlerio.GalteRel.Editors
{
    class EvlerioWebPanelEditor : EvlerioBaseEditor
    {
        public EvlerioWebPanelEditor()
        {
            
        }
    }
}
