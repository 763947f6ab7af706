using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
  /// <summary>
  /// A wizard page: FrmWizMain shows its PanelWiz under the header with its Description, and
  /// moves on only when ValidateFields is true.
  /// </summary>
  public interface IFrmWizard
  {
    bool ValidateFields();

    string Description { get; }

    RadPanel PanelWiz { get; }
  }
}
