/*
 * Sends universal-protocol commands over an IComm link and waits for the reply by polling. The two
 * shorter Execute overloads forward to the three-argument one with the stored client; the first
 * also supplies DefaultPolicy, which starts as a new iUniversalPolicy. That method locks the
 * client's Locker so only one exchange runs at a time per connection. It clears stale input,
 * writes the command, then polls every 50 ms until at least 6 bytes arrive or the policy timeout
 * passes. It then parses whatever was read into a response.
 */
using System.Threading;
using System.Diagnostics.CodeAnalysis;

using SelreFen.Comm.Dispatcher;
using SelreFen.Comm.Core;
using System;
using SelreFen.Protocols;
using SelreFen.Protocols.Universal;

namespace VALBERA.Module
{
    /// <summary>
    /// FieldBusDispatcher
    /// </summary>
    public class FieldbusDispatcher : IDispatcher
    {
        /// <summary>
        /// 通讯对象
        /// </summary>
        public IComm Client
        {
            get
            {
                return _Client;
            }
        }

        /// <summary>
        /// 缺省的策略对象
        /// </summary>
        public IPolicy DefaultPolicy
        {
            get
            {
                return _defaultPolicy;
            }
            set
            {
                _defaultPolicy = value;
            }
        }

        /// <summary>
        /// Set only by the constructor; the Client property has no setter.
        /// </summary>
        private IComm _Client = null;
        private IPolicy _defaultPolicy = new iUniversalPolicy();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="client"> 通讯对象 </param>
        public FieldbusDispatcher(IComm client)
        {
            _Client = client;
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="command"> 命令 </param>
        /// <returns> 回复, 如果没有命令则回复为空命令 </returns>
        public IResponse Execute(ICommand command)
        {
            return Execute(_Client , command, DefaultPolicy);
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="command"> 命令 </param>
        /// <param name="policy"> 策略 </param>
        /// <returns> 回复 </returns>
        public IResponse Execute(ICommand command , IPolicy policy)
        {
            return Execute(_Client , command , policy);
        }

        //发送数据帧的缓存数据
        private byte[] data = new byte[200];

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="client"> 通讯对象 </param>
        /// <param name="command"> 命令 </param>
        /// <param name="policy"> 策略 </param>
        /// <returns> 回复 </returns>
        [ SuppressMessage("Reliability", "CA2000") ]  //显式关闭变量
        [ SuppressMessage("Reliability", "CA2002") ]  //Client为单一实例
        public virtual IResponse Execute (IComm client , ICommand command , IPolicy policy)
        {
            lock( client.Locker ){

                iUniversalCommand _cmd = command as iUniversalCommand;
                iUniversalPolicy _policy = policy as iUniversalPolicy;

                // Returns Empty when the command or policy is not the universal type, or when the
                // client is closed and FieldbusService.CommModuleInitFlag is false; either an open
                // client or a set flag lets the exchange go ahead.
                if( client == null || ((client.IsOpen == false) && (Fieldbus.FieldbusService.CommModuleInitFlag == false))
                    || _cmd == null || _policy == null )
                    return iUniversalResponse.Empty;

                //直接输出到流 不进行缓冲
                byte[] result = new byte[1];

                // result starts as a one-byte array, so after a timeout or an exception Parse
                // receives that single zero byte rather than null.
                try
                {
                    //清空缓存的数据
                    client.DiscardInputBuffer();
                    //向流输出数据
                    client.Write(_cmd.GetBytes( _policy.TextStyle ));

                    // timeMarked is reset after every read, so the timeout counts from the last
                    // read rather than from the write; with a Timeout of 1000 the loop makes
                    // roughly 20 polls of 50 ms.
                    int timeMarked = Environment.TickCount;

                    while( true ){
                        Thread.Sleep(50);  //当前Windows CPU 能力无法支持更快的轮询频率
                        // Data is read only once at least 6 bytes are buffered, and then
                        // everything available is taken; a reply that stays shorter than 6 bytes
                        // is never read and the loop ends by timeout.
                        if( client.Available >= 6 ){
                            result = new byte[client.Available];
                            // If fewer than 6 bytes come back, polling continues and the next read
                            // replaces this array.
                            int count = client.Read(result);
                            timeMarked = Environment.TickCount;
                            //读适量的数据
                            if( count >= 6 ){
                                break;
                            }
                        }
                        if( (Environment.TickCount - timeMarked) > _policy.Timeout  )
                        {
                            break;
                        }
                    }
                }
                catch
                {
                }
                // Exceptions from the write or the reads are swallowed by the empty catch above,
                // and parsing still runs on whatever result holds.
                return iUniversalResponse.Parse(result, _cmd,_policy.TextStyle);

            }
        }
        
        
    }
}
