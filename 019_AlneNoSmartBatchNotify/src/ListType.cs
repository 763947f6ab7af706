namespace AlneNo.SmartBatch.Notify
{
  /// <summary>
  /// The kind of address list a notification is sent to.
  /// </summary>
  public enum ListType
  {
    /// <summary>
    /// Selects which OperatorData address SmtpEmail.Send uses.
    /// </summary>
    AltEmail,
    Email,
    Pager,
    Messenger
  }
}
