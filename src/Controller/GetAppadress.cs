/*
 * Holds the server address, version text, version-check address and debug flag, each read from
 * ipsetting.json when the class is first used. The fields are writable, and UserSetIp replaces str
 * and sVersionIP at run time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace RALTAVIO.Controller
{
    public class GetAppadress
    {
        public static string str = jsonAnalysis.Deserialize<Object.IPLIST>(ManagementData.GetStringFromResource("/RALTAVIO;component/Object/ipsetting.json")).IP;
        public static string sVersion = jsonAnalysis.Deserialize<Object.IPLIST>(ManagementData.GetStringFromResource("/RALTAVIO;component/Object/ipsetting.json")).Version;
        public static string sVersionIP = jsonAnalysis.Deserialize<Object.IPLIST>(ManagementData.GetStringFromResource("/RALTAVIO;component/Object/ipsetting.json")).VersionIP;
        public static string debug = jsonAnalysis.Deserialize<Object.IPLIST>(ManagementData.GetStringFromResource("/RALTAVIO;component/Object/ipsetting.json")).debug;
    }
}
