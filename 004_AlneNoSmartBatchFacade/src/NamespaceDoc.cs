/// <namespacedoc>
///		<summary>
///		Facade provides access to the database components.
///		</summary>
///		<overview>
///		<para>The Facade classes are implementations of the Structural Design Pattern
///		called a Facade.
///		</para>
///		</overview>
/// </namespacedoc>
namespace AlneNo.SmartBatch.Facade
{
	/// <namespacedoc /> 
	public class NamespaceDoc
	{
		/// <summary>
		/// The private constructor keeps this documentation-only class from being created.
		/// </summary>
		private NamespaceDoc()
		{}
	}
}
