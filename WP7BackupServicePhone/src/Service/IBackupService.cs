namespace WP7BackupServicePhone.Service {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Service.IBackupService")]
    public interface IBackupService {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBackupService/Echo", ReplyAction="http://tempuri.org/IBackupService/EchoResponse")]
        System.IAsyncResult BeginEcho(string data, System.AsyncCallback callback, object asyncState);
        
        string EndEcho(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBackupService/InitBackupSet", ReplyAction="http://tempuri.org/IBackupService/InitBackupSetResponse")]
        System.IAsyncResult BeginInitBackupSet(string application, string backupSet, System.AsyncCallback callback, object asyncState);
        
        void EndInitBackupSet(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBackupService/GetBackupSetInfo", ReplyAction="http://tempuri.org/IBackupService/GetBackupSetInfoResponse")]
        System.IAsyncResult BeginGetBackupSetInfo(string application, string backupSet, System.AsyncCallback callback, object asyncState);
        
        WP7BackupServicePhone.Service.BackupSet EndGetBackupSetInfo(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBackupService/UploadBytes", ReplyAction="http://tempuri.org/IBackupService/UploadBytesResponse")]
        System.IAsyncResult BeginUploadBytes(WP7BackupServicePhone.Service.FileUploadInfo fileUploadInfoInfo, System.AsyncCallback callback, object asyncState);
        
        void EndUploadBytes(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBackupService/UploadStream", ReplyAction="http://tempuri.org/IBackupService/UploadStreamResponse")]
        System.IAsyncResult BeginUploadStream(WP7BackupServicePhone.Service.FileUploadStreamInfo request, System.AsyncCallback callback, object asyncState);
        
        WP7BackupServicePhone.Service.UploadStreamResponse EndUploadStream(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBackupService/DownloadStream", ReplyAction="http://tempuri.org/IBackupService/DownloadStreamResponse")]
        System.IAsyncResult BeginDownloadStream(WP7BackupServicePhone.Service.FileDownloadInfo fileDownloadInfoInfo, System.AsyncCallback callback, object asyncState);
        
        byte[] EndDownloadStream(System.IAsyncResult result);
    }
}
