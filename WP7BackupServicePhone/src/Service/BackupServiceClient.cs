namespace WP7BackupServicePhone.Service {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class BackupServiceClient : System.ServiceModel.ClientBase<IBackupService>, IBackupService {
        
        private System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate onBeginEchoDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate onEndEchoDelegate;
        
        private System.Threading.SendOrPostCallback onEchoCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate onBeginInitBackupSetDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate onEndInitBackupSetDelegate;
        
        private System.Threading.SendOrPostCallback onInitBackupSetCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate onBeginGetBackupSetInfoDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate onEndGetBackupSetInfoDelegate;
        
        private System.Threading.SendOrPostCallback onGetBackupSetInfoCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate onBeginUploadBytesDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate onEndUploadBytesDelegate;
        
        private System.Threading.SendOrPostCallback onUploadBytesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate onBeginUploadStreamDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate onEndUploadStreamDelegate;
        
        private System.Threading.SendOrPostCallback onUploadStreamCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate onBeginDownloadStreamDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate onEndDownloadStreamDelegate;
        
        private System.Threading.SendOrPostCallback onDownloadStreamCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate onBeginOpenDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate onBeginCloseDelegate;
        
        private System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public BackupServiceClient() {
        }
        
        public BackupServiceClient(string endpointConfigurationName) : 
                base(GetBindingForEndpoint(endpointConfigurationName), new System.ServiceModel.EndpointAddress("http://localhost:1024/C2pBackupService")) {
        }
        
        public BackupServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(GetBindingForEndpoint(endpointConfigurationName), new System.ServiceModel.EndpointAddress(remoteAddress)) {
        }
        
        public BackupServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(GetBindingForEndpoint(endpointConfigurationName), remoteAddress) {
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(string endpointConfigurationName) {
            if ((endpointConfigurationName == "BasicHttpBinding_IBackupService")) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfigurationName));
        }
        
        public BackupServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an " +
                            "HttpCookieContainerBindingElement.");
                }
            }
        }
        
        public event System.EventHandler<EchoCompletedEventArgs> EchoCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> InitBackupSetCompleted;
        
        public event System.EventHandler<GetBackupSetInfoCompletedEventArgs> GetBackupSetInfoCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UploadBytesCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UploadStreamCompleted;
        
        public event System.EventHandler<DownloadStreamCompletedEventArgs> DownloadStreamCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult WP7BackupServicePhone.Service.IBackupService.BeginEcho(string data, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginEcho(data, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string WP7BackupServicePhone.Service.IBackupService.EndEcho(System.IAsyncResult result) {
            return base.Channel.EndEcho(result);
        }
        
        private System.IAsyncResult OnBeginEcho(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string data = ((string)(inValues[0]));
            return ((WP7BackupServicePhone.Service.IBackupService)(this)).BeginEcho(data, callback, asyncState);
        }
        
        private object[] OnEndEcho(System.IAsyncResult result) {
            string retVal = ((WP7BackupServicePhone.Service.IBackupService)(this)).EndEcho(result);
            return new object[] {
                    retVal};
        }
        
        private void OnEchoCompleted(object state) {
            if ((this.EchoCompleted != null)) {
                System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs)(state));
                this.EchoCompleted(this, new EchoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void EchoAsync(string data) {
            this.EchoAsync(data, null);
        }
        
        public void EchoAsync(string data, object userState) {
            if ((this.onBeginEchoDelegate == null)) {
                this.onBeginEchoDelegate = new System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate(this.OnBeginEcho);
            }
            if ((this.onEndEchoDelegate == null)) {
                this.onEndEchoDelegate = new System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate(this.OnEndEcho);
            }
            if ((this.onEchoCompletedDelegate == null)) {
                this.onEchoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnEchoCompleted);
            }
            base.InvokeAsync(this.onBeginEchoDelegate, new object[] {
                        data}, this.onEndEchoDelegate, this.onEchoCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult WP7BackupServicePhone.Service.IBackupService.BeginInitBackupSet(string application, string backupSet, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInitBackupSet(application, backupSet, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void WP7BackupServicePhone.Service.IBackupService.EndInitBackupSet(System.IAsyncResult result) {
            base.Channel.EndInitBackupSet(result);
        }
        
        private System.IAsyncResult OnBeginInitBackupSet(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string application = ((string)(inValues[0]));
            string backupSet = ((string)(inValues[1]));
            return ((WP7BackupServicePhone.Service.IBackupService)(this)).BeginInitBackupSet(application, backupSet, callback, asyncState);
        }
        
        private object[] OnEndInitBackupSet(System.IAsyncResult result) {
            ((WP7BackupServicePhone.Service.IBackupService)(this)).EndInitBackupSet(result);
            return null;
        }
        
        private void OnInitBackupSetCompleted(object state) {
            if ((this.InitBackupSetCompleted != null)) {
                System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs)(state));
                this.InitBackupSetCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InitBackupSetAsync(string application, string backupSet) {
            this.InitBackupSetAsync(application, backupSet, null);
        }
        
        public void InitBackupSetAsync(string application, string backupSet, object userState) {
            if ((this.onBeginInitBackupSetDelegate == null)) {
                this.onBeginInitBackupSetDelegate = new System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate(this.OnBeginInitBackupSet);
            }
            if ((this.onEndInitBackupSetDelegate == null)) {
                this.onEndInitBackupSetDelegate = new System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate(this.OnEndInitBackupSet);
            }
            if ((this.onInitBackupSetCompletedDelegate == null)) {
                this.onInitBackupSetCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInitBackupSetCompleted);
            }
            base.InvokeAsync(this.onBeginInitBackupSetDelegate, new object[] {
                        application,
                        backupSet}, this.onEndInitBackupSetDelegate, this.onInitBackupSetCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult WP7BackupServicePhone.Service.IBackupService.BeginGetBackupSetInfo(string application, string backupSet, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBackupSetInfo(application, backupSet, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BackupSet WP7BackupServicePhone.Service.IBackupService.EndGetBackupSetInfo(System.IAsyncResult result) {
            return base.Channel.EndGetBackupSetInfo(result);
        }
        
        private System.IAsyncResult OnBeginGetBackupSetInfo(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string application = ((string)(inValues[0]));
            string backupSet = ((string)(inValues[1]));
            return ((WP7BackupServicePhone.Service.IBackupService)(this)).BeginGetBackupSetInfo(application, backupSet, callback, asyncState);
        }
        
        private object[] OnEndGetBackupSetInfo(System.IAsyncResult result) {
            WP7BackupServicePhone.Service.BackupSet retVal = ((WP7BackupServicePhone.Service.IBackupService)(this)).EndGetBackupSetInfo(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetBackupSetInfoCompleted(object state) {
            if ((this.GetBackupSetInfoCompleted != null)) {
                System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetBackupSetInfoCompleted(this, new GetBackupSetInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetBackupSetInfoAsync(string application, string backupSet) {
            this.GetBackupSetInfoAsync(application, backupSet, null);
        }
        
        public void GetBackupSetInfoAsync(string application, string backupSet, object userState) {
            if ((this.onBeginGetBackupSetInfoDelegate == null)) {
                this.onBeginGetBackupSetInfoDelegate = new System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate(this.OnBeginGetBackupSetInfo);
            }
            if ((this.onEndGetBackupSetInfoDelegate == null)) {
                this.onEndGetBackupSetInfoDelegate = new System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate(this.OnEndGetBackupSetInfo);
            }
            if ((this.onGetBackupSetInfoCompletedDelegate == null)) {
                this.onGetBackupSetInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBackupSetInfoCompleted);
            }
            base.InvokeAsync(this.onBeginGetBackupSetInfoDelegate, new object[] {
                        application,
                        backupSet}, this.onEndGetBackupSetInfoDelegate, this.onGetBackupSetInfoCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult WP7BackupServicePhone.Service.IBackupService.BeginUploadBytes(FileUploadInfo fileUploadInfoInfo, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUploadBytes(fileUploadInfoInfo, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void WP7BackupServicePhone.Service.IBackupService.EndUploadBytes(System.IAsyncResult result) {
            base.Channel.EndUploadBytes(result);
        }
        
        private System.IAsyncResult OnBeginUploadBytes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            WP7BackupServicePhone.Service.FileUploadInfo fileUploadInfoInfo = ((WP7BackupServicePhone.Service.FileUploadInfo)(inValues[0]));
            return ((WP7BackupServicePhone.Service.IBackupService)(this)).BeginUploadBytes(fileUploadInfoInfo, callback, asyncState);
        }
        
        private object[] OnEndUploadBytes(System.IAsyncResult result) {
            ((WP7BackupServicePhone.Service.IBackupService)(this)).EndUploadBytes(result);
            return null;
        }
        
        private void OnUploadBytesCompleted(object state) {
            if ((this.UploadBytesCompleted != null)) {
                System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs)(state));
                this.UploadBytesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UploadBytesAsync(FileUploadInfo fileUploadInfoInfo) {
            this.UploadBytesAsync(fileUploadInfoInfo, null);
        }
        
        public void UploadBytesAsync(FileUploadInfo fileUploadInfoInfo, object userState) {
            if ((this.onBeginUploadBytesDelegate == null)) {
                this.onBeginUploadBytesDelegate = new System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate(this.OnBeginUploadBytes);
            }
            if ((this.onEndUploadBytesDelegate == null)) {
                this.onEndUploadBytesDelegate = new System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate(this.OnEndUploadBytes);
            }
            if ((this.onUploadBytesCompletedDelegate == null)) {
                this.onUploadBytesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUploadBytesCompleted);
            }
            base.InvokeAsync(this.onBeginUploadBytesDelegate, new object[] {
                        fileUploadInfoInfo}, this.onEndUploadBytesDelegate, this.onUploadBytesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult WP7BackupServicePhone.Service.IBackupService.BeginUploadStream(WP7BackupServicePhone.Service.FileUploadStreamInfo request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUploadStream(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUploadStream(byte[] Stream, System.AsyncCallback callback, object asyncState) {
            WP7BackupServicePhone.Service.FileUploadStreamInfo request = new WP7BackupServicePhone.Service.FileUploadStreamInfo();
            request.Stream = Stream;
            return ((WP7BackupServicePhone.Service.IBackupService)(this)).BeginUploadStream(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WP7BackupServicePhone.Service.UploadStreamResponse WP7BackupServicePhone.Service.IBackupService.EndUploadStream(System.IAsyncResult result) {
            return base.Channel.EndUploadStream(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void EndUploadStream(System.IAsyncResult result) {
            WP7BackupServicePhone.Service.UploadStreamResponse retVal = ((WP7BackupServicePhone.Service.IBackupService)(this)).EndUploadStream(result);
        }
        
        private System.IAsyncResult OnBeginUploadStream(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Stream = ((byte[])(inValues[0]));
            return this.BeginUploadStream(Stream, callback, asyncState);
        }
        
        private object[] OnEndUploadStream(System.IAsyncResult result) {
            this.EndUploadStream(result);
            return null;
        }
        
        private void OnUploadStreamCompleted(object state) {
            if ((this.UploadStreamCompleted != null)) {
                System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs)(state));
                this.UploadStreamCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UploadStreamAsync(byte[] Stream) {
            this.UploadStreamAsync(Stream, null);
        }
        
        public void UploadStreamAsync(byte[] Stream, object userState) {
            if ((this.onBeginUploadStreamDelegate == null)) {
                this.onBeginUploadStreamDelegate = new System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate(this.OnBeginUploadStream);
            }
            if ((this.onEndUploadStreamDelegate == null)) {
                this.onEndUploadStreamDelegate = new System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate(this.OnEndUploadStream);
            }
            if ((this.onUploadStreamCompletedDelegate == null)) {
                this.onUploadStreamCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUploadStreamCompleted);
            }
            base.InvokeAsync(this.onBeginUploadStreamDelegate, new object[] {
                        Stream}, this.onEndUploadStreamDelegate, this.onUploadStreamCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult WP7BackupServicePhone.Service.IBackupService.BeginDownloadStream(WP7BackupServicePhone.Service.FileDownloadInfo fileDownloadInfoInfo, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDownloadStream(fileDownloadInfoInfo, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        byte[] WP7BackupServicePhone.Service.IBackupService.EndDownloadStream(System.IAsyncResult result) {
            return base.Channel.EndDownloadStream(result);
        }
        
        private System.IAsyncResult OnBeginDownloadStream(object[] inValues, System.AsyncCallback callback, object asyncState) {
            WP7BackupServicePhone.Service.FileDownloadInfo fileDownloadInfoInfo = ((WP7BackupServicePhone.Service.FileDownloadInfo)(inValues[0]));
            return ((WP7BackupServicePhone.Service.IBackupService)(this)).BeginDownloadStream(fileDownloadInfoInfo, callback, asyncState);
        }
        
        private object[] OnEndDownloadStream(System.IAsyncResult result) {
            byte[] retVal = ((WP7BackupServicePhone.Service.IBackupService)(this)).EndDownloadStream(result);
            return new object[] {
                    retVal};
        }
        
        private void OnDownloadStreamCompleted(object state) {
            if ((this.DownloadStreamCompleted != null)) {
                System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs)(state));
                this.DownloadStreamCompleted(this, new DownloadStreamCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DownloadStreamAsync(FileDownloadInfo fileDownloadInfoInfo) {
            this.DownloadStreamAsync(fileDownloadInfoInfo, null);
        }
        
        public void DownloadStreamAsync(FileDownloadInfo fileDownloadInfoInfo, object userState) {
            if ((this.onBeginDownloadStreamDelegate == null)) {
                this.onBeginDownloadStreamDelegate = new System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate(this.OnBeginDownloadStream);
            }
            if ((this.onEndDownloadStreamDelegate == null)) {
                this.onEndDownloadStreamDelegate = new System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate(this.OnEndDownloadStream);
            }
            if ((this.onDownloadStreamCompletedDelegate == null)) {
                this.onDownloadStreamCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDownloadStreamCompleted);
            }
            base.InvokeAsync(this.onBeginDownloadStreamDelegate, new object[] {
                        fileDownloadInfoInfo}, this.onEndDownloadStreamDelegate, this.onDownloadStreamCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IBackupService>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<IBackupService>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<IBackupService>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override IBackupService CreateChannel() {
            return new BackupServiceClientChannel(this);
        }
        
        private class BackupServiceClientChannel : System.ServiceModel.ClientBase<IBackupService>.ChannelBase<IBackupService>, IBackupService {
            
            public BackupServiceClientChannel(System.ServiceModel.ClientBase<IBackupService> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginEcho(string data, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = data;
                System.IAsyncResult _result = base.BeginInvoke("Echo", _args, callback, asyncState);
                return _result;
            }
            
            public string EndEcho(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("Echo", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginInitBackupSet(string application, string backupSet, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = application;
                _args[1] = backupSet;
                System.IAsyncResult _result = base.BeginInvoke("InitBackupSet", _args, callback, asyncState);
                return _result;
            }
            
            public void EndInitBackupSet(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("InitBackupSet", _args, result);
            }
            
            public System.IAsyncResult BeginGetBackupSetInfo(string application, string backupSet, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = application;
                _args[1] = backupSet;
                System.IAsyncResult _result = base.BeginInvoke("GetBackupSetInfo", _args, callback, asyncState);
                return _result;
            }
            
            public WP7BackupServicePhone.Service.BackupSet EndGetBackupSetInfo(System.IAsyncResult result) {
                object[] _args = new object[0];
                WP7BackupServicePhone.Service.BackupSet _result = ((WP7BackupServicePhone.Service.BackupSet)(base.EndInvoke("GetBackupSetInfo", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUploadBytes(WP7BackupServicePhone.Service.FileUploadInfo fileUploadInfoInfo, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = fileUploadInfoInfo;
                System.IAsyncResult _result = base.BeginInvoke("UploadBytes", _args, callback, asyncState);
                return _result;
            }
            
            public void EndUploadBytes(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("UploadBytes", _args, result);
            }
            
            public System.IAsyncResult BeginUploadStream(WP7BackupServicePhone.Service.FileUploadStreamInfo request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("UploadStream", _args, callback, asyncState);
                return _result;
            }
            
            public WP7BackupServicePhone.Service.UploadStreamResponse EndUploadStream(System.IAsyncResult result) {
                object[] _args = new object[0];
                WP7BackupServicePhone.Service.UploadStreamResponse _result = ((WP7BackupServicePhone.Service.UploadStreamResponse)(base.EndInvoke("UploadStream", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginDownloadStream(WP7BackupServicePhone.Service.FileDownloadInfo fileDownloadInfoInfo, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = fileDownloadInfoInfo;
                System.IAsyncResult _result = base.BeginInvoke("DownloadStream", _args, callback, asyncState);
                return _result;
            }
            
            public byte[] EndDownloadStream(System.IAsyncResult result) {
                object[] _args = new object[0];
                byte[] _result = ((byte[])(base.EndInvoke("DownloadStream", _args, result)));
                return _result;
            }
        }
    }
}
