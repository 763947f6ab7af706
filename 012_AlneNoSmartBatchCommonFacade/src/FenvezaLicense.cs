using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System;
using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="FenvezaLicenseSoap", Namespace="http://licensing.example/LicenseWebService/")]
    public class FenvezaLicense : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LicenseOperationCompleted;
        
        private System.Threading.SendOrPostCallback LicenseV6OperationCompleted;
        
        private System.Threading.SendOrPostCallback UnLicenseV6OperationCompleted;
        
        private System.Threading.SendOrPostCallback ProductAccessOperationCompleted;
        
        /// <remarks/>
        public FenvezaLicense() {
            this.Url = System.Configuration.ConfigurationSettings.AppSettings["LicenseServiceUrl"] ?? "http://licensing.example/License.asmx";
        }

        /// <remarks/>
        public event LicenseCompletedEventHandler LicenseCompleted;

        /// <remarks/>
        public event LicenseV6CompletedEventHandler LicenseV6Completed;

        /// <remarks/>
        public event UnLicenseV6CompletedEventHandler UnLicenseV6Completed;

        /// <remarks/>
        public event ProductAccessCompletedEventHandler ProductAccessCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/LicenseWebService/License", RequestNamespace="http://licensing.example/LicenseWebService/", ResponseNamespace="http://licensing.example/LicenseWebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool License(CustomerData cd, [System.Xml.Serialization.XmlElementAttribute("license")] ref string license1) {
            object[] results = this.Invoke("License", new object[] {
                        cd,
                        license1});
            license1 = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLicense(CustomerData cd, string license1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("License", new object[] {
                        cd,
                        license1}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndLicense(System.IAsyncResult asyncResult, out string license1) {
            object[] results = this.EndInvoke(asyncResult);
            license1 = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void LicenseAsync(CustomerData cd, string license1) {
            this.LicenseAsync(cd, license1, null);
        }
        
        /// <remarks/>
        public void LicenseAsync(CustomerData cd, string license1, object userState) {
            if ((this.LicenseOperationCompleted == null)) {
                this.LicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLicenseOperationCompleted);
            }
            this.InvokeAsync("License", new object[] {
                        cd,
                        license1}, this.LicenseOperationCompleted, userState);
        }
        
        private void OnLicenseOperationCompleted(object arg) {
            if ((this.LicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LicenseCompleted(this, new LicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/LicenseWebService/LicenseV6", RequestNamespace="http://licensing.example/LicenseWebService/", ResponseNamespace="http://licensing.example/LicenseWebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LicenseV6(CustomerDataV6 cd, ref string license) {
            object[] results = this.Invoke("LicenseV6", new object[] {
                        cd,
                        license});
            license = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLicenseV6(CustomerDataV6 cd, string license, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LicenseV6", new object[] {
                        cd,
                        license}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndLicenseV6(System.IAsyncResult asyncResult, out string license) {
            object[] results = this.EndInvoke(asyncResult);
            license = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void LicenseV6Async(CustomerDataV6 cd, string license) {
            this.LicenseV6Async(cd, license, null);
        }
        
        /// <remarks/>
        public void LicenseV6Async(CustomerDataV6 cd, string license, object userState) {
            if ((this.LicenseV6OperationCompleted == null)) {
                this.LicenseV6OperationCompleted = new System.Threading.SendOrPostCallback(this.OnLicenseV6OperationCompleted);
            }
            this.InvokeAsync("LicenseV6", new object[] {
                        cd,
                        license}, this.LicenseV6OperationCompleted, userState);
        }
        
        private void OnLicenseV6OperationCompleted(object arg) {
            if ((this.LicenseV6Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LicenseV6Completed(this, new LicenseV6CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/LicenseWebService/UnLicenseV6", RequestNamespace="http://licensing.example/LicenseWebService/", ResponseNamespace="http://licensing.example/LicenseWebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UnLicenseV6(CustomerDataV6 cd, ref string msg) {
            object[] results = this.Invoke("UnLicenseV6", new object[] {
                        cd,
                        msg});
            msg = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUnLicenseV6(CustomerDataV6 cd, string msg, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UnLicenseV6", new object[] {
                        cd,
                        msg}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndUnLicenseV6(System.IAsyncResult asyncResult, out string msg) {
            object[] results = this.EndInvoke(asyncResult);
            msg = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UnLicenseV6Async(CustomerDataV6 cd, string msg) {
            this.UnLicenseV6Async(cd, msg, null);
        }
        
        /// <remarks/>
        public void UnLicenseV6Async(CustomerDataV6 cd, string msg, object userState) {
            if ((this.UnLicenseV6OperationCompleted == null)) {
                this.UnLicenseV6OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUnLicenseV6OperationCompleted);
            }
            this.InvokeAsync("UnLicenseV6", new object[] {
                        cd,
                        msg}, this.UnLicenseV6OperationCompleted, userState);
        }
        
        private void OnUnLicenseV6OperationCompleted(object arg) {
            if ((this.UnLicenseV6Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UnLicenseV6Completed(this, new UnLicenseV6CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/LicenseWebService/ProductAccess", RequestNamespace="http://licensing.example/LicenseWebService/", ResponseNamespace="http://licensing.example/LicenseWebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ProductAccess(CustomerData cd) {
            object[] results = this.Invoke("ProductAccess", new object[] {
                        cd});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginProductAccess(CustomerData cd, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ProductAccess", new object[] {
                        cd}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndProductAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void ProductAccessAsync(CustomerData cd) {
            this.ProductAccessAsync(cd, null);
        }
        
        /// <remarks/>
        public void ProductAccessAsync(CustomerData cd, object userState) {
            if ((this.ProductAccessOperationCompleted == null)) {
                this.ProductAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnProductAccessOperationCompleted);
            }
            this.InvokeAsync("ProductAccess", new object[] {
                        cd}, this.ProductAccessOperationCompleted, userState);
        }
        
        private void OnProductAccessOperationCompleted(object arg) {
            if ((this.ProductAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ProductAccessCompleted(this, new ProductAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://licensing.example/LicenseWebService/")]
    public class CustomerData {
        
        private string customerNameField;
        
        private string supportIdField;
        
        private string passwordField;
        
        private System.DateTime expireDateField;
        
        private string phoneField;
        
        private string contactNameField;
        
        private string contactEmailField;
        
        private string productNameField;
        
        private string productEditionField;
        
        private string computerField;
        
        /// <remarks/>
        public string CustomerName {
            get {
                return this.customerNameField;
            }
            set {
                this.customerNameField = value;
            }
        }
        
        /// <remarks/>
        public string SupportId {
            get {
                return this.supportIdField;
            }
            set {
                this.supportIdField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ExpireDate {
            get {
                return this.expireDateField;
            }
            set {
                this.expireDateField = value;
            }
        }
        
        /// <remarks/>
        public string Phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        /// <remarks/>
        public string ContactName {
            get {
                return this.contactNameField;
            }
            set {
                this.contactNameField = value;
            }
        }
        
        /// <remarks/>
        public string ContactEmail {
            get {
                return this.contactEmailField;
            }
            set {
                this.contactEmailField = value;
            }
        }
        
        /// <remarks/>
        public string ProductName {
            get {
                return this.productNameField;
            }
            set {
                this.productNameField = value;
            }
        }
        
        /// <remarks/>
        public string ProductEdition {
            get {
                return this.productEditionField;
            }
            set {
                this.productEditionField = value;
            }
        }
        
        /// <remarks/>
        public string Computer {
            get {
                return this.computerField;
            }
            set {
                this.computerField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://licensing.example/LicenseWebService/")]
    public class CustomerDataV6 {
        
        private string customerNameField;
        
        private string supportIdField;
        
        private string passwordField;
        
        private System.DateTime expireDateField;
        
        private string phoneField;
        
        private string contactNameField;
        
        private string contactEmailField;
        
        private string productNameField;
        
        private string productEditionField;
        
        private string computerField;
        
        private int licensesField;
        
        private int inUseCountField;
        
        private bool clientOnlyField;
        
        /// <remarks/>
        public string CustomerName {
            get {
                return this.customerNameField;
            }
            set {
                this.customerNameField = value;
            }
        }
        
        /// <remarks/>
        public string SupportId {
            get {
                return this.supportIdField;
            }
            set {
                this.supportIdField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ExpireDate {
            get {
                return this.expireDateField;
            }
            set {
                this.expireDateField = value;
            }
        }
        
        /// <remarks/>
        public string Phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        /// <remarks/>
        public string ContactName {
            get {
                return this.contactNameField;
            }
            set {
                this.contactNameField = value;
            }
        }
        
        /// <remarks/>
        public string ContactEmail {
            get {
                return this.contactEmailField;
            }
            set {
                this.contactEmailField = value;
            }
        }
        
        /// <remarks/>
        public string ProductName {
            get {
                return this.productNameField;
            }
            set {
                this.productNameField = value;
            }
        }
        
        /// <remarks/>
        public string ProductEdition {
            get {
                return this.productEditionField;
            }
            set {
                this.productEditionField = value;
            }
        }
        
        /// <remarks/>
        public string Computer {
            get {
                return this.computerField;
            }
            set {
                this.computerField = value;
            }
        }
        
        /// <remarks/>
        public int Licenses {
            get {
                return this.licensesField;
            }
            set {
                this.licensesField = value;
            }
        }
        
        /// <remarks/>
        public int InUseCount {
            get {
                return this.inUseCountField;
            }
            set {
                this.inUseCountField = value;
            }
        }
        
        /// <remarks/>
        public bool ClientOnly {
            get {
                return this.clientOnlyField;
            }
            set {
                this.clientOnlyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LicenseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LicenseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string license1 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LicenseV6CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LicenseV6CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string license {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UnLicenseV6CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal UnLicenseV6CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string msg {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProductAccessCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ProductAccessCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
