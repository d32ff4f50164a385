/*
 * Sends a request string to an MSMQ request queue and waits for the matching reply on a response
 * queue. The constructor copies the queue path prefix, label, encodings and timeout from settings.
 * InitQueues must succeed before Send, and the message Id that Send returns is then passed to
 * Receive to pick out the reply by correlation id. The queues stay open in the object and are
 * closed by the finalizer.
 */
using NSIntegrationServiceCommon.Common;
using System;
using System.IO;
using System.Messaging;
using System.Text;

namespace NSIntegrationServiceCommon.ServiceCode
{
    public class MSMQ
    {
        private string queuePath;
        private MessageQueue requestQueue = null;
        private MessageQueue responseQueue = null;
        private string messageLabelText;
        private string sendMsgEncoding;
        private string receiveMsgEncoding;
        /// <summary>
        /// Milliseconds; bounds how long Receive waits for a reply.
        /// </summary>
        private int timeout;

        public string InitQueuesErrorMsg;

        public MSMQ(ServiceConfig settings)
        {
            this.queuePath = settings.QueuePath;
            this.messageLabelText = settings.MessageLabelText;
            this.sendMsgEncoding = settings.SendEncoding;
            this.receiveMsgEncoding = settings.ReceiveEncoding;
            this.timeout = settings.MSMQTimeOut;
            this.InitQueuesErrorMsg = string.Empty;
        }

        // Destruktor
        ~MSMQ()
        {
            // A queue is non-null only if InitQueues opened it, so each one is closed separately.
            if (this.requestQueue != null)
            {
                this.requestQueue.Close();
                this.requestQueue.Dispose();
            }
            if (this.responseQueue != null)
            {
                this.responseQueue.Close();
                this.responseQueue.Dispose();
            }
        }

        public bool InitQueues(String requestMSMQName, String responseMSMQName)
        {
            bool rValue = true;
            this.InitQueuesErrorMsg = String.Empty;

            try
            {
                // The names are plain concatenation, so queuePath must already end with whatever
                // separator the queue names need.
                String reqName = this.queuePath + requestMSMQName;
                String resName = this.queuePath + responseMSMQName;

                if (MessageQueue.Exists(reqName))
                {
                    this.requestQueue = new MessageQueue(reqName);
                }
                else
                {
                    rValue = false;
                    this.InitQueuesErrorMsg = string.Format("RequestQueue {0} findes ikke.", reqName);
                }

                // Checked even when the request queue is missing, so the error message can list
                // both absent queues.
                if (MessageQueue.Exists(resName))
                {
                    this.responseQueue = new MessageQueue(resName);
                    // Reading CorrelationId is needed for ReceiveByCorrelationId to match replies.
                    this.responseQueue.MessageReadPropertyFilter.CorrelationId = true;
                    this.responseQueue.Formatter = new BinaryMessageFormatter();
                }
                else
                {
                    rValue = false;
                    this.InitQueuesErrorMsg += string.Format(" ResponseQueue {0} findes ikke.", resName);
                }
            }
            catch (Exception e)
            {
                rValue = false;
                this.InitQueuesErrorMsg = e.Message;
            }

            return rValue;
        }

        public String Send(String query)
        {
            try
            {
                // The query is encoded with the configured send encoding and placed raw in the
                // body stream, so no formatter is applied on send.
                Stream xmlStream = new MemoryStream(Encoding.GetEncoding(this.sendMsgEncoding).GetBytes(query));
                Message msg = new Message();
                msg.BodyStream = xmlStream;
                msg.Label = this.messageLabelText;
                // Names the reply queue in the message so the receiver knows where to answer.
                msg.ResponseQueue = responseQueue;
                requestQueue.Send(msg);
                xmlStream.Close();
                // Receive later matches this Id against the reply's CorrelationId.
                return msg.Id;
            }
            catch
            {
                // Any failure, including a request queue that InitQueues never opened, returns
                // null, which the caller treats as a send error.
                return null;
            }
        }

        public String Receive(String correlationId)
        {
            // Blocks for up to timeout milliseconds and throws if no reply with that correlation
            // id arrives. The body is rewound before it is decoded with the receive encoding.
            Message msg = responseQueue.ReceiveByCorrelationId(correlationId, new TimeSpan(0, 0, 0, 0, this.timeout));
            msg.BodyStream.Position = 0;
            StreamReader streamReader = new StreamReader(msg.BodyStream, Encoding.GetEncoding(this.receiveMsgEncoding));
            return (streamReader.ReadToEnd());

        }
    }
}
