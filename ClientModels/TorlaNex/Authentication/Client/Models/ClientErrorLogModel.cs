using ProtoBuf;
using System;


namespace TorlaNex.Authentication.Client.Models
{
    [ProtoContract]
    public class ClientErrorLogModel
    {
        /// <summary>
        /// Kept for the serializer, which creates instances without arguments before filling
        /// members.
        /// </summary>
        public ClientErrorLogModel()
        {
        }

        /// <summary>
        /// creates a new <c>ClientErrorLogModel</c> from the given identifiers and exception.
        /// </summary>
        /// <param name="deviceGuid">the device the error occurred on</param>
        /// <param name="accountGuid">the account that was in use</param>
        /// <param name="applicationGuid">the application that raised the error</param>
        /// <param name="timeStamp">the timestamp when they created the error log</param>
        /// <param name="ex">the exception</param>
        public ClientErrorLogModel(Guid deviceGuid, Guid accountGuid, Guid applicationGuid, DateTime timeStamp, Exception ex)
        {
            DeviceGuid = deviceGuid;
            AccountGuid = accountGuid;
            ApplicationGuid = applicationGuid;
            TimeStamp = timeStamp;

            // ex must not be null. The message comes from the innermost exception, but the stack
            // trace below comes from ex itself.
            ErrorMessage = ex.GetBaseException().Message;
            // Null if ex was created but never thrown.
            StackTrace = ex.StackTrace;
        }


        [ProtoMember(1)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(2)]
        public Guid AccountGuid { get; set; }
        [ProtoMember(3)]
        public Guid ApplicationGuid { get; set; }
        [ProtoMember(4)]
        public String ErrorMessage { get; set; }
        [ProtoMember(5)]
        public String StackTrace { get; set; }
        [ProtoMember(6)]
        public DateTime TimeStamp { get; set; }
    }
}
