/*
 * Defines an internal enum naming two .NET languages, vb and csharp.
 */
using System.Runtime.Remoting;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.CommonFacade
{
  internal enum DotNetLanguage
  {
    vb,
    csharp,
  }
}
