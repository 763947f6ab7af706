using System.CodeDom.Compiler;

/// <summary>
/// LicenseCompleted event handler
/// </summary>
[GeneratedCode( "wsdl", "2.0.50727.1432" )]
public delegate void LicenseCompletedEventHandler( object sender, LicenseCompletedEventArgs e );

/// <summary>
/// LicenseV6Completed event handler
/// </summary>
[GeneratedCode( "wsdl", "2.0.50727.1432" )]
public delegate void LicenseV6CompletedEventHandler( object sender, LicenseV6CompletedEventArgs e );

/// <summary>
/// ProductAccessCompleted event handler
/// </summary>
[GeneratedCode( "wsdl", "2.0.50727.1432" )]
public delegate void ProductAccessCompletedEventHandler( object sender, ProductAccessCompletedEventArgs e );

/// <summary>
/// UnLicenseV6Completed event handler
/// </summary>
[GeneratedCode( "wsdl", "2.0.50727.1432" )]
public delegate void UnLicenseV6CompletedEventHandler( object sender, UnLicenseV6CompletedEventArgs e );
