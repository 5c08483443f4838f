/*
 * Declares the completion events of a SOAP client proxy built on the WSE 2 client protocol, one
 * event per remote operation name, each with its own delegate type. Callers subscribe a handler to
 * the event for the operation whose result they want, and handlers for different operations stay
 * apart because every event keeps its own invocation list.
 */
namespace EZWebserviceWrapper.EZWebService {
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using Microsoft.Web.Services2;
    
    
    public partial class WebSqlCommandWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        /// <summary>
        /// Each event here is field-like: it holds a multicast delegate that stays null until the
        /// first handler is added, and adding the same handler twice makes it run twice each time
        /// the event is raised.
        /// </summary>
        public event DownloadFile2CompletedEventHandler DownloadFile2Completed;
        
        public event ExecuteExeCompletedEventHandler ExecuteExeCompleted;
        
        public event ExecuteNonQueryCompletedEventHandler ExecuteNonQueryCompleted;
        
        public event ExecuteReaderCompletedEventHandler ExecuteReaderCompleted;
        
        public event ExecuteTestCompletedEventHandler ExecuteTestCompleted;
        
        public event FieldCountCompletedEventHandler FieldCountCompleted;
        
        public event FillCompletedEventHandler FillCompleted;
        
        public event FillSrcTableCompletedEventHandler FillSrcTableCompleted;
        
        public event GetBytesCompletedEventHandler GetBytesCompleted;
        
        public event GetChunkCompletedEventHandler GetChunkCompleted;
        
        public event GetDateTimeCompletedEventHandler GetDateTimeCompleted;
        
        public event GetDecimalCompletedEventHandler GetDecimalCompleted;
        
        public event GetDownloadFileSizeCompletedEventHandler GetDownloadFileSizeCompleted;
        
        public event GetFromArchiveCompletedEventHandler GetFromArchiveCompleted;
        
        public event GetGuidCompletedEventHandler GetGuidCompleted;
        
        public event GetInt32CompletedEventHandler GetInt32Completed;
        
        public event GetLicenseCompletedEventHandler GetLicenseCompleted;
        
        public event GetSchemaTableCompletedEventHandler GetSchemaTableCompleted;
        
        public event GetStringCompletedEventHandler GetStringCompleted;
        
        public event GetValueCompletedEventHandler GetValueCompleted;
        
        public event GetWsDateTimeCompletedEventHandler GetWsDateTimeCompleted;
        
        /// <summary>
        /// InitializeBufferedInstance and InitializeBufferedInstance2 are distinct events with
        /// distinct handler types, so a handler subscribed to one is not in the invocation list of
        /// the other.
        /// </summary>
        public event InitializeBufferedInstanceCompletedEventHandler InitializeBufferedInstanceCompleted;
        
        public event InitializeBufferedInstance2CompletedEventHandler InitializeBufferedInstance2Completed;
        
        public event InitializeCmdCompletedEventHandler InitializeCmdCompleted;
        
        public event IsDBNullCompletedEventHandler IsDBNullCompleted;
        
        public event OpenCompletedEventHandler OpenCompleted;
        
        public event ParametersCompletedEventHandler ParametersCompleted;
        
        /// <summary>
        /// Parameters and ParametersAdd likewise have separate events, so a handler on
        /// ParametersCompleted is not called for ParametersAddCompleted.
        /// </summary>
        public event ParametersAddCompletedEventHandler ParametersAddCompleted;
    }
}
