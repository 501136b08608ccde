namespace FASTER.Business.SynoviaApiServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SynoviaApiClient : System.ServiceModel.ClientBase<FASTER.Business.SynoviaApiServiceReference.ISynoviaApi>, FASTER.Business.SynoviaApiServiceReference.ISynoviaApi
    {
        public SynoviaApiClient()
        {
        }

        public SynoviaApiClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }

        public SynoviaApiClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public SynoviaApiClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public SynoviaApiClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        public System.Xml.XmlElement s1138(string P1, string P2)
        {
            return base.Channel.s1138(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1138Async(string P1, string P2)
        {
            return base.Channel.s1138Async(P1, P2);
        }

        public System.Xml.XmlElement s1139(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1139(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1139Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1139Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1140(string P1, string P2)
        {
            return base.Channel.s1140(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1140Async(string P1, string P2)
        {
            return base.Channel.s1140Async(P1, P2);
        }

        public System.Xml.XmlElement s1141(string P1, string P2, string P3)
        {
            return base.Channel.s1141(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1141Async(string P1, string P2, string P3)
        {
            return base.Channel.s1141Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1142(string P1)
        {
            return base.Channel.s1142(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1142Async(string P1)
        {
            return base.Channel.s1142Async(P1);
        }

        public System.Xml.XmlElement s1145(string P1, string P2)
        {
            return base.Channel.s1145(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1145Async(string P1, string P2)
        {
            return base.Channel.s1145Async(P1, P2);
        }

        public System.Xml.XmlElement s1146(string P1, string P2)
        {
            return base.Channel.s1146(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1146Async(string P1, string P2)
        {
            return base.Channel.s1146Async(P1, P2);
        }

        public System.Xml.XmlElement s1147(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1147(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1147Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1147Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s1148(string P1, string P2, string P3)
        {
            return base.Channel.s1148(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1148Async(string P1, string P2, string P3)
        {
            return base.Channel.s1148Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1149(string P1)
        {
            return base.Channel.s1149(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1149Async(string P1)
        {
            return base.Channel.s1149Async(P1);
        }

        public System.Xml.XmlElement s1150(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1150(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1150Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1150Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1151(string P1, string P2, string P3)
        {
            return base.Channel.s1151(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1151Async(string P1, string P2, string P3)
        {
            return base.Channel.s1151Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1152(string P1, string P2, string P3)
        {
            return base.Channel.s1152(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1152Async(string P1, string P2, string P3)
        {
            return base.Channel.s1152Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1153(string P1, string P2, string P3)
        {
            return base.Channel.s1153(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1153Async(string P1, string P2, string P3)
        {
            return base.Channel.s1153Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1154(string P1, string P2, string P3)
        {
            return base.Channel.s1154(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1154Async(string P1, string P2, string P3)
        {
            return base.Channel.s1154Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1155(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1155(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1155Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1155Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1156(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1156(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1156Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1156Async(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Xml.XmlElement s1157(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1157(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1157Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1157Async(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Xml.XmlElement s1158(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9)
        {
            return base.Channel.s1158(P1, P2, P3, P4, P5, P6, P7, P8, P9);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1158Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9)
        {
            return base.Channel.s1158Async(P1, P2, P3, P4, P5, P6, P7, P8, P9);
        }

        public System.Xml.XmlElement s1159(string P1, string P2, string P3)
        {
            return base.Channel.s1159(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1159Async(string P1, string P2, string P3)
        {
            return base.Channel.s1159Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1160(string P1, string P2, string P3)
        {
            return base.Channel.s1160(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1160Async(string P1, string P2, string P3)
        {
            return base.Channel.s1160Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1161(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1161(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1161Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1161Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1162(string P1, string P2)
        {
            return base.Channel.s1162(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1162Async(string P1, string P2)
        {
            return base.Channel.s1162Async(P1, P2);
        }

        public System.Xml.XmlElement s1163(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1163(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1163Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1163Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1164(string P1, string P2, string P3)
        {
            return base.Channel.s1164(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1164Async(string P1, string P2, string P3)
        {
            return base.Channel.s1164Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1165(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1165(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1165Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1165Async(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Xml.XmlElement s1166(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1166(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1166Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1166Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1167(string P1, string P2, string P3)
        {
            return base.Channel.s1167(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1167Async(string P1, string P2, string P3)
        {
            return base.Channel.s1167Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1168(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9)
        {
            return base.Channel.s1168(P1, P2, P3, P4, P5, P6, P7, P8, P9);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1168Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9)
        {
            return base.Channel.s1168Async(P1, P2, P3, P4, P5, P6, P7, P8, P9);
        }

        public System.Xml.XmlElement s1169(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1169(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1169Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1169Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1170(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1170(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1170Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1170Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1171(string P1, string P2, string P3, string[] P4, string P5)
        {
            return base.Channel.s1171(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1171Async(string P1, string P2, string P3, string[] P4, string P5)
        {
            return base.Channel.s1171Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1172(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1172(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1172Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1172Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1173(string P1, string P2, string P3)
        {
            return base.Channel.s1173(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1173Async(string P1, string P2, string P3)
        {
            return base.Channel.s1173Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1174(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1174(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1174Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1174Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1175(string P1, string P2, string P3)
        {
            return base.Channel.s1175(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1175Async(string P1, string P2, string P3)
        {
            return base.Channel.s1175Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1176(string P1, string P2, string P3)
        {
            return base.Channel.s1176(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1176Async(string P1, string P2, string P3)
        {
            return base.Channel.s1176Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1177(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1177(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1177Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1177Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1178(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1178(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1178Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1178Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1179(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1179(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1179Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1179Async(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Xml.XmlElement s1180(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1180(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1180Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1180Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1181(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9)
        {
            return base.Channel.s1181(P1, P2, P3, P4, P5, P6, P7, P8, P9);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1181Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9)
        {
            return base.Channel.s1181Async(P1, P2, P3, P4, P5, P6, P7, P8, P9);
        }

        public System.Xml.XmlElement s1182(string P1, string P2, string P3)
        {
            return base.Channel.s1182(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1182Async(string P1, string P2, string P3)
        {
            return base.Channel.s1182Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1183(string P1, string P2, string P3)
        {
            return base.Channel.s1183(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1183Async(string P1, string P2, string P3)
        {
            return base.Channel.s1183Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1184(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1184(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1184Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1184Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s2001(string P1, string P2, string P3)
        {
            return base.Channel.s2001(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s2001Async(string P1, string P2, string P3)
        {
            return base.Channel.s2001Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s2002(string P1, string P2)
        {
            return base.Channel.s2002(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s2002Async(string P1, string P2)
        {
            return base.Channel.s2002Async(P1, P2);
        }

        public System.Xml.XmlElement s2003(string P1, string P2, string P3)
        {
            return base.Channel.s2003(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s2003Async(string P1, string P2, string P3)
        {
            return base.Channel.s2003Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s3001(string P1, string P2)
        {
            return base.Channel.s3001(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s3001Async(string P1, string P2)
        {
            return base.Channel.s3001Async(P1, P2);
        }

        public string s3002()
        {
            return base.Channel.s3002();
        }

        public System.Threading.Tasks.Task<string> s3002Async()
        {
            return base.Channel.s3002Async();
        }

        public System.Xml.XmlElement f0001(string P1, string P2, string P3, string P4)
        {
            return base.Channel.f0001(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> f0001Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.f0001Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement f0002(string P1)
        {
            return base.Channel.f0002(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> f0002Async(string P1)
        {
            return base.Channel.f0002Async(P1);
        }

        public System.Xml.XmlElement s0001(string P1)
        {
            return base.Channel.s0001(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0001Async(string P1)
        {
            return base.Channel.s0001Async(P1);
        }

        public System.Xml.XmlElement s0002(string P1)
        {
            return base.Channel.s0002(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0002Async(string P1)
        {
            return base.Channel.s0002Async(P1);
        }

        public System.Xml.XmlElement s0003(string P1)
        {
            return base.Channel.s0003(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0003Async(string P1)
        {
            return base.Channel.s0003Async(P1);
        }

        public System.Xml.XmlElement s0004(string P1)
        {
            return base.Channel.s0004(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0004Async(string P1)
        {
            return base.Channel.s0004Async(P1);
        }

        public System.Xml.XmlElement s0005(string P1)
        {
            return base.Channel.s0005(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0005Async(string P1)
        {
            return base.Channel.s0005Async(P1);
        }

        public System.Xml.XmlElement s0006(string P1)
        {
            return base.Channel.s0006(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0006Async(string P1)
        {
            return base.Channel.s0006Async(P1);
        }

        public System.Xml.XmlElement s0007(string P1)
        {
            return base.Channel.s0007(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0007Async(string P1)
        {
            return base.Channel.s0007Async(P1);
        }

        public System.Xml.XmlElement s0008(string P1)
        {
            return base.Channel.s0008(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0008Async(string P1)
        {
            return base.Channel.s0008Async(P1);
        }

        public System.Xml.XmlElement s0009(string P1)
        {
            return base.Channel.s0009(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0009Async(string P1)
        {
            return base.Channel.s0009Async(P1);
        }

        public System.Xml.XmlElement s0100(string P1, string P2, string P3)
        {
            return base.Channel.s0100(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0100Async(string P1, string P2, string P3)
        {
            return base.Channel.s0100Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0101(string P1, string P2, string P3)
        {
            return base.Channel.s0101(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0101Async(string P1, string P2, string P3)
        {
            return base.Channel.s0101Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0102(string P1, string P2, string P3)
        {
            return base.Channel.s0102(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0102Async(string P1, string P2, string P3)
        {
            return base.Channel.s0102Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0103(string P1, string P2)
        {
            return base.Channel.s0103(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0103Async(string P1, string P2)
        {
            return base.Channel.s0103Async(P1, P2);
        }

        public System.Xml.XmlElement s0104(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0104(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0104Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0104Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s0105(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0105(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0105Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0105Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s0106(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0106(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0106Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0106Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s0107(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s0107(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0107Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s0107Async(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Xml.XmlElement s0108(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0108(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0108Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0108Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s0109(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0109(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0109Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0109Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s0110(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0110(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0110Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0110Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s0111(string P1, string P2, string P3)
        {
            return base.Channel.s0111(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0111Async(string P1, string P2, string P3)
        {
            return base.Channel.s0111Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0112(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s0112(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0112Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s0112Async(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Xml.XmlElement s0113(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0113(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0113Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0113Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s0114(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0114(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0114Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0114Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s0115(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0115(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0115Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0115Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s0116(string P1, string P2, string P3)
        {
            return base.Channel.s0116(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0116Async(string P1, string P2, string P3)
        {
            return base.Channel.s0116Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0117(string P1, string P2, string P3)
        {
            return base.Channel.s0117(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0117Async(string P1, string P2, string P3)
        {
            return base.Channel.s0117Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0118(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0118(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0118Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0118Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s0119(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0119(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0119Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0119Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s0120(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0120(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0120Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0120Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s0121(string P1, string P2)
        {
            return base.Channel.s0121(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0121Async(string P1, string P2)
        {
            return base.Channel.s0121Async(P1, P2);
        }

        public System.Xml.XmlElement s0122(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0122(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0122Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0122Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s0123(string P1, string P2, string P3)
        {
            return base.Channel.s0123(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0123Async(string P1, string P2, string P3)
        {
            return base.Channel.s0123Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0124(string P1, string P2, string P3)
        {
            return base.Channel.s0124(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0124Async(string P1, string P2, string P3)
        {
            return base.Channel.s0124Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0125(string P1, string P2)
        {
            return base.Channel.s0125(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0125Async(string P1, string P2)
        {
            return base.Channel.s0125Async(P1, P2);
        }

        public System.Xml.XmlElement s0126(string P1, string P2, string P3)
        {
            return base.Channel.s0126(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0126Async(string P1, string P2, string P3)
        {
            return base.Channel.s0126Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0127(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0127(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0127Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0127Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s0128(string P1)
        {
            return base.Channel.s0128(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0128Async(string P1)
        {
            return base.Channel.s0128Async(P1);
        }

        public System.Xml.XmlElement s0129(string P1)
        {
            return base.Channel.s0129(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0129Async(string P1)
        {
            return base.Channel.s0129Async(P1);
        }

        public System.Xml.XmlElement s0130(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0130(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0130Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0130Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s0131(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0131(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0131Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0131Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s0132(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0132(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0132Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s0132Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s0133(string P1, string P2)
        {
            return base.Channel.s0133(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0133Async(string P1, string P2)
        {
            return base.Channel.s0133Async(P1, P2);
        }

        public System.Xml.XmlElement s0134(string P1, string P2)
        {
            return base.Channel.s0134(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0134Async(string P1, string P2)
        {
            return base.Channel.s0134Async(P1, P2);
        }

        public System.Xml.XmlElement s0135(string P1, string P2)
        {
            return base.Channel.s0135(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0135Async(string P1, string P2)
        {
            return base.Channel.s0135Async(P1, P2);
        }

        public System.Xml.XmlElement s0136(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0136(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0136Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s0136Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s0137(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0137(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0137Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s0137Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s0138(string P1, string P2)
        {
            return base.Channel.s0138(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0138Async(string P1, string P2)
        {
            return base.Channel.s0138Async(P1, P2);
        }

        public System.Xml.XmlElement s0139(string P1, string P2)
        {
            return base.Channel.s0139(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0139Async(string P1, string P2)
        {
            return base.Channel.s0139Async(P1, P2);
        }

        public System.Xml.XmlElement s0140(string P1, string P2)
        {
            return base.Channel.s0140(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0140Async(string P1, string P2)
        {
            return base.Channel.s0140Async(P1, P2);
        }

        public System.Xml.XmlElement s0141(string P1, string P2, string P3)
        {
            return base.Channel.s0141(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0141Async(string P1, string P2, string P3)
        {
            return base.Channel.s0141Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0142(string P1, string P2)
        {
            return base.Channel.s0142(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0142Async(string P1, string P2)
        {
            return base.Channel.s0142Async(P1, P2);
        }

        public System.Xml.XmlElement s0143(string P1)
        {
            return base.Channel.s0143(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0143Async(string P1)
        {
            return base.Channel.s0143Async(P1);
        }

        public System.Xml.XmlElement s0144(string P1, string P2, string P3)
        {
            return base.Channel.s0144(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0144Async(string P1, string P2, string P3)
        {
            return base.Channel.s0144Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0145(string P1, string P2, string P3)
        {
            return base.Channel.s0145(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0145Async(string P1, string P2, string P3)
        {
            return base.Channel.s0145Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0146(string P1, string P2, string P3)
        {
            return base.Channel.s0146(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0146Async(string P1, string P2, string P3)
        {
            return base.Channel.s0146Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s0147(string P1)
        {
            return base.Channel.s0147(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0147Async(string P1)
        {
            return base.Channel.s0147Async(P1);
        }

        public System.Xml.XmlElement s0148(string P1, string P2)
        {
            return base.Channel.s0148(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0148Async(string P1, string P2)
        {
            return base.Channel.s0148Async(P1, P2);
        }

        public System.Xml.XmlElement s0149(string P1)
        {
            return base.Channel.s0149(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0149Async(string P1)
        {
            return base.Channel.s0149Async(P1);
        }

        public System.Xml.XmlElement s0150(string P1, string P2)
        {
            return base.Channel.s0150(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s0150Async(string P1, string P2)
        {
            return base.Channel.s0150Async(P1, P2);
        }

        public System.Xml.XmlElement s1001(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1001(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1001Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1001Async(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Xml.XmlElement s1002(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1002(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1002Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1002Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1003(string P1, string P2)
        {
            return base.Channel.s1003(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1003Async(string P1, string P2)
        {
            return base.Channel.s1003Async(P1, P2);
        }

        public System.Xml.XmlElement s1004(string P1, string P2)
        {
            return base.Channel.s1004(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1004Async(string P1, string P2)
        {
            return base.Channel.s1004Async(P1, P2);
        }

        public System.Xml.XmlElement s1005(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1005(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1005Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1005Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1006(string P1)
        {
            return base.Channel.s1006(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1006Async(string P1)
        {
            return base.Channel.s1006Async(P1);
        }

        public System.Xml.XmlElement s1007(string P1)
        {
            return base.Channel.s1007(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1007Async(string P1)
        {
            return base.Channel.s1007Async(P1);
        }

        public System.Xml.XmlElement s1008(string P1)
        {
            return base.Channel.s1008(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1008Async(string P1)
        {
            return base.Channel.s1008Async(P1);
        }

        public System.Xml.XmlElement s1009(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1009(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1009Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1009Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1010(string P1, string P2)
        {
            return base.Channel.s1010(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1010Async(string P1, string P2)
        {
            return base.Channel.s1010Async(P1, P2);
        }

        public System.Xml.XmlElement s1011(string P1, string P2)
        {
            return base.Channel.s1011(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1011Async(string P1, string P2)
        {
            return base.Channel.s1011Async(P1, P2);
        }

        public System.Xml.XmlElement s1012(string P1, string P2, string P3)
        {
            return base.Channel.s1012(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1012Async(string P1, string P2, string P3)
        {
            return base.Channel.s1012Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1013(string P1, string P2, string P3)
        {
            return base.Channel.s1013(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1013Async(string P1, string P2, string P3)
        {
            return base.Channel.s1013Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1014(string P1, string P2, string P3)
        {
            return base.Channel.s1014(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1014Async(string P1, string P2, string P3)
        {
            return base.Channel.s1014Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1015(string P1, string P2, string P3)
        {
            return base.Channel.s1015(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1015Async(string P1, string P2, string P3)
        {
            return base.Channel.s1015Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1016(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10)
        {
            return base.Channel.s1016(P1, P2, P3, P4, P5, P6, P7, P8, P9, P10);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1016Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10)
        {
            return base.Channel.s1016Async(P1, P2, P3, P4, P5, P6, P7, P8, P9, P10);
        }

        public System.Xml.XmlElement s1017(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1017(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1017Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1017Async(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Xml.XmlElement s1018(string P1, string P2)
        {
            return base.Channel.s1018(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1018Async(string P1, string P2)
        {
            return base.Channel.s1018Async(P1, P2);
        }

        public System.Xml.XmlElement s1019(string P1, string P2, string P3)
        {
            return base.Channel.s1019(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1019Async(string P1, string P2, string P3)
        {
            return base.Channel.s1019Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1020(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1020(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1020Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1020Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1021(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1021(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1021Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1021Async(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Xml.XmlElement s1022(string P1, string P2, string P3)
        {
            return base.Channel.s1022(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1022Async(string P1, string P2, string P3)
        {
            return base.Channel.s1022Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1023(string P1)
        {
            return base.Channel.s1023(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1023Async(string P1)
        {
            return base.Channel.s1023Async(P1);
        }

        public System.Xml.XmlElement s1024(string P1, string P2)
        {
            return base.Channel.s1024(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1024Async(string P1, string P2)
        {
            return base.Channel.s1024Async(P1, P2);
        }

        public System.Xml.XmlElement s1025(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1025(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1025Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7)
        {
            return base.Channel.s1025Async(P1, P2, P3, P4, P5, P6, P7);
        }

        public System.Xml.XmlElement s1026(string P1, string P2, string P3)
        {
            return base.Channel.s1026(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1026Async(string P1, string P2, string P3)
        {
            return base.Channel.s1026Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1027(string P1, string P2)
        {
            return base.Channel.s1027(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1027Async(string P1, string P2)
        {
            return base.Channel.s1027Async(P1, P2);
        }

        public System.Xml.XmlElement s1028(string P1, string P2)
        {
            return base.Channel.s1028(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1028Async(string P1, string P2)
        {
            return base.Channel.s1028Async(P1, P2);
        }

        public System.Xml.XmlElement s1029(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1029(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1029Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1029Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1030(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1030(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1030Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1030Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1099(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1099(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1099Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1099Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1100(string P1)
        {
            return base.Channel.s1100(P1);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1100Async(string P1)
        {
            return base.Channel.s1100Async(P1);
        }

        public System.Xml.XmlElement s1101(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1101(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1101Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1101Async(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Xml.XmlElement s1102(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1102(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1102Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1102Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s1103(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1103(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1103Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1103Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1104(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1104(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1104Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1104Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1105(string P1, string P2, string P3)
        {
            return base.Channel.s1105(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1105Async(string P1, string P2, string P3)
        {
            return base.Channel.s1105Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1106(string P1, string P2)
        {
            return base.Channel.s1106(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1106Async(string P1, string P2)
        {
            return base.Channel.s1106Async(P1, P2);
        }

        public System.Xml.XmlElement s1107(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1107(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1107Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1107Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s1108(string P1, string P2, string P3)
        {
            return base.Channel.s1108(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1108Async(string P1, string P2, string P3)
        {
            return base.Channel.s1108Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1109(string P1, string P2)
        {
            return base.Channel.s1109(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1109Async(string P1, string P2)
        {
            return base.Channel.s1109Async(P1, P2);
        }

        public System.Xml.XmlElement s1110(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1110(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1110Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1110Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1111(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1111(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1111Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1111Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s1112(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1112(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1112Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1112Async(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Xml.XmlElement s1113(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1113(P1, P2, P3, P4, P5);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1113Async(string P1, string P2, string P3, string P4, string P5)
        {
            return base.Channel.s1113Async(P1, P2, P3, P4, P5);
        }

        public System.Xml.XmlElement s1114(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1114(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1114Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1114Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1115(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1115(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1115Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1115Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1116(string P1, string P2)
        {
            return base.Channel.s1116(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1116Async(string P1, string P2)
        {
            return base.Channel.s1116Async(P1, P2);
        }

        public System.Xml.XmlElement s1117(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9)
        {
            return base.Channel.s1117(P1, P2, P3, P4, P5, P6, P7, P8, P9);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1117Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9)
        {
            return base.Channel.s1117Async(P1, P2, P3, P4, P5, P6, P7, P8, P9);
        }

        public System.Xml.XmlElement s1118(string P1, string P2)
        {
            return base.Channel.s1118(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1118Async(string P1, string P2)
        {
            return base.Channel.s1118Async(P1, P2);
        }

        public System.Xml.XmlElement s1120(string P1, string P2)
        {
            return base.Channel.s1120(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1120Async(string P1, string P2)
        {
            return base.Channel.s1120Async(P1, P2);
        }

        public System.Xml.XmlElement s1121(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1121(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1121Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1121Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1122(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10, string P11)
        {
            return base.Channel.s1122(P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1122Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10, string P11)
        {
            return base.Channel.s1122Async(P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11);
        }

        public System.Xml.XmlElement s1123(string P1, string P2)
        {
            return base.Channel.s1123(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1123Async(string P1, string P2)
        {
            return base.Channel.s1123Async(P1, P2);
        }

        public System.Xml.XmlElement s1124(string P1, string P2)
        {
            return base.Channel.s1124(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1124Async(string P1, string P2)
        {
            return base.Channel.s1124Async(P1, P2);
        }

        public System.Xml.XmlElement s1125(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10, string P11, string P12, string P13, string P14)
        {
            return base.Channel.s1125(P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1125Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10, string P11, string P12, string P13, string P14)
        {
            return base.Channel.s1125Async(P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14);
        }

        public System.Xml.XmlElement s1126(string P1, string P2, string P3)
        {
            return base.Channel.s1126(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1126Async(string P1, string P2, string P3)
        {
            return base.Channel.s1126Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1127(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1127(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1127Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1127Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1128(string P1, string P2, string P3)
        {
            return base.Channel.s1128(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1128Async(string P1, string P2, string P3)
        {
            return base.Channel.s1128Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1129(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1129(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1129Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1129Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1130(string P1, string P2)
        {
            return base.Channel.s1130(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1130Async(string P1, string P2)
        {
            return base.Channel.s1130Async(P1, P2);
        }

        public System.Xml.XmlElement s1131(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1131(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1131Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1131Async(P1, P2, P3, P4);
        }

        public System.Xml.XmlElement s1132(string P1, string P2, string P3)
        {
            return base.Channel.s1132(P1, P2, P3);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1132Async(string P1, string P2, string P3)
        {
            return base.Channel.s1132Async(P1, P2, P3);
        }

        public System.Xml.XmlElement s1133(string P1, string P2)
        {
            return base.Channel.s1133(P1, P2);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1133Async(string P1, string P2)
        {
            return base.Channel.s1133Async(P1, P2);
        }

        public System.Xml.XmlElement s1134(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1134(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1134Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1134Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s1135(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1135(P1, P2, P3, P4, P5, P6);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1135Async(string P1, string P2, string P3, string P4, string P5, string P6)
        {
            return base.Channel.s1135Async(P1, P2, P3, P4, P5, P6);
        }

        public System.Xml.XmlElement s1136(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1136(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1136Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8)
        {
            return base.Channel.s1136Async(P1, P2, P3, P4, P5, P6, P7, P8);
        }

        public System.Xml.XmlElement s1137(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1137(P1, P2, P3, P4);
        }

        public System.Threading.Tasks.Task<System.Xml.XmlElement> s1137Async(string P1, string P2, string P3, string P4)
        {
            return base.Channel.s1137Async(P1, P2, P3, P4);
        }
    }
}
