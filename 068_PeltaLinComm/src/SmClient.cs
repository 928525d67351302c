/*
 * The client end of a shared-memory channel built on SmChannel. A server attaches one with
 * ServerInitialize, and command handlers are then looked up through that SmServer. A standalone
 * client calls Connect(address): it sends its reference code over an SmHander while holding a
 * per-address global mutex, then connects the base channel under the code the server accepted or
 * assigned.
 */
using System;

namespace PeltaLin.Comm {
    public class SmClient : SmChannel {

        private SmServer server;

        /// <summary>
        /// The server is stored before the base connects as a server channel, so
        /// GetCommandProcedure can delegate to it from the start.
        /// </summary>
        internal void ServerInitialize(SmServer server, String addess) {
            this.server = server;
            base.Connect(true, addess);
        }

        /// <summary>
        /// The new modifier hides the base method only for calls made through an SmClient
        /// reference; a call through an SmChannel reference still reaches the base Connect.
        /// </summary>
        [Obsolete()]
        public new void Connect(bool isServer, String address) {
            throw new InvalidOperationException();
        }

        [Obsolete()]
        public new void RegisterCommandProcedure(int command, ProcessCommandCallback callback) {
            throw new InvalidOperationException();
        }

        public override void RegisterMessageProcedure(int messageTag, ProcessMessageCallback callback) {
            if(this.IsServerChannel) {
                throw new InvalidOperationException();
            }
            base.RegisterMessageProcedure(messageTag, callback);
        }

        protected override ProcessCommandCallback GetCommandProcedure(int command) {
            if(server != null) {
                return server.GetCommandProcedure(command);
            }
            return base.GetCommandProcedure(command);
        }

        public SmServer Server {
            get {
                return server;
            }
        }

        public void Connect(String address) {
            String refCode = SmUtils.NewRefCode();
            String mutexName = String.Format(@"Global\SMSRV_{0}", address);

            System.Threading.Mutex mutex = null;
            bool createdNew;
            // Initial ownership is requested. If another process already created the mutex,
            // createdNew is false and ownership comes only from WaitOne, so handshakes for one
            // address run one at a time.
            using(mutex = new System.Threading.Mutex(true, mutexName, out createdNew, SmUtils.CreateMutexSecurity())) {
                if(!createdNew) {
                    mutex.WaitOne();
                }
                try {
                    using(SmHander hander = new SmHander(false, address, 128)) {
                        hander.Connect();

                        //发送客户端引用码
                        byte[] refCodeBytes = System.Text.Encoding.UTF8.GetBytes(refCode);
                        hander.Write(refCodeBytes, refCodeBytes.Length);

                        //接收回应
                        refCodeBytes = new byte[128];
                        int refCodeLength = hander.Read(refCodeBytes, true);
                        // A first reply byte of 0 is a refusal. A 2 with more than two bytes
                        // carries a replacement code from byte 2 onward. Any other value keeps the
                        // locally generated code.
                        if(refCodeBytes[0] != 0) {
                            if(refCodeBytes[0] == 2 && refCodeLength > 2) {
                                //分配了新的引用码
                                refCode = System.Text.Encoding.UTF8.GetString(refCodeBytes, 2, refCodeLength - 2);
                            }
                            base.Connect(false, refCode);
                        } else {
                            throw new Exception("服务端拒绝连接请求。");
                        }
                    }
                } finally {
                    mutex.ReleaseMutex();
                }
            }
        }

    }
}
