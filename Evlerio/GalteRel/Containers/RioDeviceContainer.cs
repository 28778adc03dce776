namespace Evlerio.GalteRel.Containers
{
  /// <summary>
  ///   Represents a Rio device
  /// </summary>
  public class RioDeviceContainer : NeutrinoDeviceContainer
  {
    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="RioDeviceContainer"/> class.
    /// </summary>
    public RioDeviceContainer()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Invoked whenever application code or internal processes(such as a rebuilding layout pass) call
    ///   <see cref="System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just
    ///   before a UI element displays in an application.For more information, see Remarks.
    /// </summary>
    public override void OnApplyTemplate()
    {
      // The base call must come first: it presumably assigns the popup menu fields from the
      // template, so hiding them before it would act on nulls or stale parts.
      base.OnApplyTemplate();

      // RIO don't allow import schematic, import device, and export schematic functions. 
      if (_popupMenuImportSchematic != null)
      { // Import schematic file
        _popupMenuImportSchematic.Visibility = System.Windows.Visibility.Hidden;
        // Hidden still reserves layout space; zero height collapses the gap so the remaining
        // entries stay contiguous.
        _popupMenuImportSchematic.Height = 0;
      }

      // Each part is checked for null separately because a template may omit any of these entries.
      if (_popupMenuExportSchematic != null)
      { // Export schematic file
        _popupMenuExportSchematic.Visibility = System.Windows.Visibility.Hidden;
        _popupMenuExportSchematic.Height = 0;
      }

      if (_popupMenuImportDevice != null)
      { // Import device
        _popupMenuImportDevice.Visibility = System.Windows.Visibility.Hidden;
        _popupMenuImportDevice.Height = 0;
      }
    }

    #endregion
  }
}
