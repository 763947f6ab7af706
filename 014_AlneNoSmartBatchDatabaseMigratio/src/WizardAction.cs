namespace AlneNo.SmartBatch.DatabaseMigration
{
  /// <summary>
  /// What the wizard asks FrmDbCreate to do; that constructor takes it but does not read it.
  /// </summary>
  public enum WizardAction
  {
  }
}
