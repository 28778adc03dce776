/*
 * Attaches the shared editor instance to a caller-supplied WPF grid and remembers that grid in a
 * static field.
 */
using System.Windows.Controls;

namespace Evlerio.GalteRel.Editors
{
    /// <summary>
    /// Singleton class for system property editor.
    /// </summary>
    public partial class NewPropertyEditor : Control
    {
        public static bool Initialize(Grid mainGrid)
        {
            // A null grid is logged and rejected with false, leaving the stored grid and children
            // untouched.
            if (mainGrid == null)
            {
                Utilities.EvlerioLogger.Log(2, "PropertyEditor->Initialize: mainStack is Null. Cannot proceed");
                return false;
            }
            _parentGrid = mainGrid;
            _parentGrid.Children.Add(Instance);
            return true;
        }
    }
}
