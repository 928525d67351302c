/*
 * Windows-only network helpers for the host process. CreateFwRule uses the HNetCfg COM objects to
 * keep an inbound and an outbound allow rule tied to the running executable. SetNetworkAdapter
 * uses WMI to turn the first DHCP adapter's current settings into a static configuration.
 * IsNetworkConnected asks wininet for the connection state, and the two ping methods probe
 * reachability with a 2000 ms timeout per ping. The methods hold no shared state;
 * SetNetworkAdapter consults IsNetworkConnected first. CreateFwRule, SetNetworkAdapter and both
 * ping methods catch their own exceptions and log them or turn them into a return value.
 */
using PeltaLin.Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace PeltaLin.HostExtension.Common
{
    /// <summary>
    /// 网络帮助类
    /// </summary>
    public static class NetHelper
    {
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int conState, int reader);

        /// <summary>
        /// 创建防火墙规则
        /// </summary>
        public static void CreateFwRule()
        {
            // Ensures one inbound and one outbound allow rule for all protocols, named
            // PeltaLinHost and bound to the current executable. Every failure is logged and
            // swallowed.
            try
            {
                string fwRuleName = "PeltaLinHost";
                // Creating the policy through its ProgID needs the Windows firewall COM server; if
                // that fails, the outer catch logs the error and nothing else runs.
                var fwPolicy2 = (NetFwTypeLib.INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                NetFwTypeLib.INetFwRule existOutRule = null;
                NetFwTypeLib.INetFwRule existInRule = null;
                // Scans every rule by name; if several share the name and a direction, the last
                // one seen is kept.
                foreach (NetFwTypeLib.INetFwRule item in fwPolicy2.Rules)
                {
                    if (item.Name == fwRuleName)
                    {
                        if (item.Direction == NetFwTypeLib.NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT)
                            existOutRule = item;
                        else if (item.Direction == NetFwTypeLib.NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN)
                            existInRule = item;
                    }
                }
                //检查程序路径
                if (existInRule != null && existInRule.ApplicationName != Process.GetCurrentProcess().MainModule.FileName)
                {
                    // A same-named rule bound to another executable counts as missing, so a new
                    // rule is added next to it; the old rule is neither removed nor edited.
                    existInRule = null;
                }
                if (existOutRule != null && existOutRule.ApplicationName != Process.GetCurrentProcess().MainModule.FileName)
                {
                    existOutRule = null;
                }
                //期望的入站规则
                if (existInRule == null)
                {
                    NetFwTypeLib.INetFwRule fwRuleIn = (NetFwTypeLib.INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwRule"));
                    fwRuleIn.Name = fwRuleName;
                    fwRuleIn.Direction = NetFwTypeLib.NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
                    fwRuleIn.Description = "正餐主机防火墙入站规则";
                    fwRuleIn.Protocol = 256;//所有协议
                    fwRuleIn.ApplicationName = Process.GetCurrentProcess().MainModule.FileName;
                    fwRuleIn.Action = NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                    fwRuleIn.InterfaceTypes = "All";
                    fwRuleIn.Enabled = true;
                    try
                    {
                        // Each Add has its own try, so a failure adding the inbound rule is logged
                        // and the outbound rule is still attempted.
                        fwPolicy2.Rules.Add(fwRuleIn);
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("正餐主机防火墙入站规则创建失败", ex);
                    }
                }
                //期望的出站规则
                if (existOutRule == null)
                {
                    NetFwTypeLib.INetFwRule fwRuleOut = (NetFwTypeLib.INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwRule"));
                    fwRuleOut.Name = fwRuleName;
                    fwRuleOut.Direction = NetFwTypeLib.NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT;
                    fwRuleOut.Description = "正餐主机防火墙出站规则";
                    fwRuleOut.Protocol = 256;//所有协议
                    fwRuleOut.ApplicationName = Process.GetCurrentProcess().MainModule.FileName;
                    fwRuleOut.Action = NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                    fwRuleOut.InterfaceTypes = "All";
                    fwRuleOut.Enabled = true;
                    try
                    {
                        fwPolicy2.Rules.Add(fwRuleOut);
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("正餐主机防火墙出站规则创建失败", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("正餐主机防火墙规则创建失败", ex);
            }
        }

        /// <summary>
        /// 设置ipv4网卡
        /// </summary>
        public static void SetNetworkAdapter()
        {
            try
            {
                // Nothing is changed when wininet reports no connection.
                if (IsNetworkConnected)
                {
                    ManagementBaseObject newIP = null;
                    ManagementBaseObject setIP = null;
                    ManagementClass wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
                    ManagementObjectCollection networkConfig = wmi.GetInstances();
                    // After one adapter is converted the loop breaks, so at most one adapter
                    // changes per call; adapters without IP enabled are skipped before the DHCP
                    // test.
                    foreach (ManagementObject item in networkConfig)
                    {
                        // Get the first network card with DHCP enabled
                        if ((bool)item["IPEnabled"] == false)
                            continue;
                        if ((bool)item["DHCPEnabled"] == true)
                        {
                            //IP address, subnet mask开始
                            //新IP不能包含CIDR，否则“DHCP”切换到“Static”出现客户端DHCP错误
                            newIP = item.GetMethodParameters("EnableStatic");
                            // Only the first address and first mask of the adapter's current lists
                            // are kept; if either list is null the cast yields null, the index
                            // throws, and the outer catch logs it.
                            newIP["IPAddress"] = new string[] { (item["IPAddress"] as string[])[0] };
                            newIP["SubnetMask"] = new string[] { (item["IPSubnet"] as string[])[0] };
                            setIP = item.InvokeMethod("EnableStatic", newIP, null);
                            //IP address, subnet mask结束
                            //gateway开始
                            newIP = item.GetMethodParameters("SetGateways");
                            //Set the gateway
                            newIP["DefaultIPGateway"] = item["DefaultIPGateway"];
                            // The gateways and DNS servers written back are the adapter's current
                            // values, read from the same WMI object, so the static setup keeps
                            // what DHCP had assigned.
                            setIP = item.InvokeMethod("SetGateways", newIP, null);
                            //gateway结束
                            //DNS开始
                            //Set DNS Search Order.
                            newIP = item.GetMethodParameters("SetDNSServerSearchOrder");
                            newIP["DNSServerSearchOrder"] = item["DNSServerSearchOrder"];
                            setIP = item.InvokeMethod("SetDNSServerSearchOrder", newIP, null);
                            //DNS结束
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("正餐主机静态IP设置失败", ex);
            }
        }

        /// <summary>
        /// 判断网络是否已连接
        /// </summary>
        public static bool IsNetworkConnected
        {
            get
            {
                int i = 0;
                // Only the boolean result is used; the connection flags written to i are ignored.
                return InternetGetConnectedState(out i, 0);
            }
        }

        /// <summary>
        /// 检查网络连接。
        /// </summary>
        /// <param name="msg">返回连接信息，如：[... ping error!] [... ping success!]</param>
        /// <param name="server">服务器地址，比如heartbeat.peltalin.cn</param>
        /// <returns>
        /// 返回1表示网络完全通，2表示外网通但服务器不通，3网络不通
        /// </returns>
        public static int CheckConnectNetwork(out string msg, string server = null)
        {
            // A null or empty server falls back to the default heartbeat host.
            if (server == null || server.Length <= 0)
            {
                server = "heartbeat.peltalin.cn";
            }
            msg = string.Empty;

            // Any exception outside the inner try, such as Ping failing to resolve the server
            // name, returns 3 with msg holding whatever was appended before.
            try
            {
                Ping ping = new Ping();
                PingReply pingRet;
                //优化网络检查域名解析问题 start 
                var serverIp = "";
                // DnsHelper resolves the name first; an empty or null result means the ping goes
                // to the host name itself and Ping does its own lookup.
                serverIp = DnsHelper.Instance().DnsLookupEx(server);
                if (serverIp == null || serverIp.Length == 0)
                {
                    serverIp = server;
                }
                pingRet = ping.Send(serverIp, 2000);
                //优化网络检查域名解析问题 end 

                if (pingRet.Status != IPStatus.Success)
                {
                    // 连接服务超时
                    msg += "[" + server + " ping error!] ";
                    try
                    {
                        // The fallback ping separates a general outage from a server-only one: if
                        // the server fails and baidu.com answers, msg ends as
                        // "[heartbeat.peltalin.cn ping error!] [baidu.com ping success!] " and 2
                        // is returned.
                        pingRet = ping.Send("baidu.com", 2000);
                        if (pingRet.Status != IPStatus.Success)
                        {
                            // 百度超时，断网
                            msg += "[baidu.com ping error!] ";
                            return 3;
                        }

                        // 百度连接畅通，服务器网络不通
                        msg += "[baidu.com ping success!] ";
                        return 2;

                    }
                    catch
                    {
                        // 百度域名连接不通，断网
                        msg += "[baidu.com ping error!] ";
                        return 3;
                    }
                }


                // Reached only when the first ping succeeded; the message gets one success entry
                // and 1 is returned below.
                msg += "[" + server + " ping success!] ";
            }
            catch
            {
                // 某种异常，断网
                return 3;
            }

            // 网络及服务器连接通
            return 1;
        }

        /// <summary>
        /// 检测ip是否有能连通的
        /// </summary>
        /// <returns>true代表有能连通的ip，false代表没有</returns>
        public static bool CheckConnectIpsExist(List<string> ips)
        {
            // Any exception, including one from a single bad address or a null list, ends the
            // whole check with false, even if a later address would answer.
            try
            {
                Ping ping = new Ping();
                PingReply pingRet;
                // Addresses are tried one after another, each waiting up to 2000 ms, so n
                // unreachable addresses can take about 2n seconds; the first success returns true,
                // and an empty list returns false.
                foreach (var item in ips)
                {
                    pingRet = ping.Send(item, 2000);
                    //只要有一个ip能连通，就返回true
                    if (pingRet.Status == IPStatus.Success)
                    {
                        return true;
                    }
                }

                // 没有找到已连通的IP
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
