<%@ WebService Language="C#" Class="LicenseWebService" %>
// Stand-in for the licence web service: it answers the one operation the product calls,
// ProductAccess, and always refuses.
using System.Web.Services;
using System.Xml.Serialization;

[WebService(Namespace = "http://licensing.example/LicenseWebService/")]
public class LicenseWebService : WebService
{
    [WebMethod]
    public bool ProductAccess(CustomerData cd)
    {
        return false;
    }
}

[XmlType(Namespace = "http://licensing.example/LicenseWebService/")]
public class CustomerData
{
}
