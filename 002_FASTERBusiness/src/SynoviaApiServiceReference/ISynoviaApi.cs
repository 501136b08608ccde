namespace FASTER.Business.SynoviaApiServiceReference
{
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SynoviaApiServiceReference.ISynoviaApi")]
    public interface ISynoviaApi
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1138", ReplyAction="http://tempuri.org/ISynoviaApi/s1138Response")]
        System.Xml.XmlElement s1138(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1138", ReplyAction="http://tempuri.org/ISynoviaApi/s1138Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1138Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1139", ReplyAction="http://tempuri.org/ISynoviaApi/s1139Response")]
        System.Xml.XmlElement s1139(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1139", ReplyAction="http://tempuri.org/ISynoviaApi/s1139Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1139Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1140", ReplyAction="http://tempuri.org/ISynoviaApi/s1140Response")]
        System.Xml.XmlElement s1140(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1140", ReplyAction="http://tempuri.org/ISynoviaApi/s1140Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1140Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1141", ReplyAction="http://tempuri.org/ISynoviaApi/s1141Response")]
        System.Xml.XmlElement s1141(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1141", ReplyAction="http://tempuri.org/ISynoviaApi/s1141Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1141Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1142", ReplyAction="http://tempuri.org/ISynoviaApi/s1142Response")]
        System.Xml.XmlElement s1142(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1142", ReplyAction="http://tempuri.org/ISynoviaApi/s1142Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1142Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1145", ReplyAction="http://tempuri.org/ISynoviaApi/s1145Response")]
        System.Xml.XmlElement s1145(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1145", ReplyAction="http://tempuri.org/ISynoviaApi/s1145Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1145Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1146", ReplyAction="http://tempuri.org/ISynoviaApi/s1146Response")]
        System.Xml.XmlElement s1146(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1146", ReplyAction="http://tempuri.org/ISynoviaApi/s1146Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1146Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1147", ReplyAction="http://tempuri.org/ISynoviaApi/s1147Response")]
        System.Xml.XmlElement s1147(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1147", ReplyAction="http://tempuri.org/ISynoviaApi/s1147Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1147Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1148", ReplyAction="http://tempuri.org/ISynoviaApi/s1148Response")]
        System.Xml.XmlElement s1148(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1148", ReplyAction="http://tempuri.org/ISynoviaApi/s1148Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1148Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1149", ReplyAction="http://tempuri.org/ISynoviaApi/s1149Response")]
        System.Xml.XmlElement s1149(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1149", ReplyAction="http://tempuri.org/ISynoviaApi/s1149Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1149Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1150", ReplyAction="http://tempuri.org/ISynoviaApi/s1150Response")]
        System.Xml.XmlElement s1150(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1150", ReplyAction="http://tempuri.org/ISynoviaApi/s1150Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1150Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1151", ReplyAction="http://tempuri.org/ISynoviaApi/s1151Response")]
        System.Xml.XmlElement s1151(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1151", ReplyAction="http://tempuri.org/ISynoviaApi/s1151Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1151Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1152", ReplyAction="http://tempuri.org/ISynoviaApi/s1152Response")]
        System.Xml.XmlElement s1152(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1152", ReplyAction="http://tempuri.org/ISynoviaApi/s1152Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1152Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1153", ReplyAction="http://tempuri.org/ISynoviaApi/s1153Response")]
        System.Xml.XmlElement s1153(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1153", ReplyAction="http://tempuri.org/ISynoviaApi/s1153Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1153Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1154", ReplyAction="http://tempuri.org/ISynoviaApi/s1154Response")]
        System.Xml.XmlElement s1154(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1154", ReplyAction="http://tempuri.org/ISynoviaApi/s1154Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1154Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1155", ReplyAction="http://tempuri.org/ISynoviaApi/s1155Response")]
        System.Xml.XmlElement s1155(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1155", ReplyAction="http://tempuri.org/ISynoviaApi/s1155Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1155Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1156", ReplyAction="http://tempuri.org/ISynoviaApi/s1156Response")]
        System.Xml.XmlElement s1156(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1156", ReplyAction="http://tempuri.org/ISynoviaApi/s1156Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1156Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1157", ReplyAction="http://tempuri.org/ISynoviaApi/s1157Response")]
        System.Xml.XmlElement s1157(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1157", ReplyAction="http://tempuri.org/ISynoviaApi/s1157Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1157Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1158", ReplyAction="http://tempuri.org/ISynoviaApi/s1158Response")]
        System.Xml.XmlElement s1158(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1158", ReplyAction="http://tempuri.org/ISynoviaApi/s1158Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1158Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1159", ReplyAction="http://tempuri.org/ISynoviaApi/s1159Response")]
        System.Xml.XmlElement s1159(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1159", ReplyAction="http://tempuri.org/ISynoviaApi/s1159Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1159Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1160", ReplyAction="http://tempuri.org/ISynoviaApi/s1160Response")]
        System.Xml.XmlElement s1160(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1160", ReplyAction="http://tempuri.org/ISynoviaApi/s1160Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1160Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1161", ReplyAction="http://tempuri.org/ISynoviaApi/s1161Response")]
        System.Xml.XmlElement s1161(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1161", ReplyAction="http://tempuri.org/ISynoviaApi/s1161Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1161Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1162", ReplyAction="http://tempuri.org/ISynoviaApi/s1162Response")]
        System.Xml.XmlElement s1162(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1162", ReplyAction="http://tempuri.org/ISynoviaApi/s1162Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1162Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1163", ReplyAction="http://tempuri.org/ISynoviaApi/s1163Response")]
        System.Xml.XmlElement s1163(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1163", ReplyAction="http://tempuri.org/ISynoviaApi/s1163Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1163Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1164", ReplyAction="http://tempuri.org/ISynoviaApi/s1164Response")]
        System.Xml.XmlElement s1164(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1164", ReplyAction="http://tempuri.org/ISynoviaApi/s1164Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1164Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1165", ReplyAction="http://tempuri.org/ISynoviaApi/s1165Response")]
        System.Xml.XmlElement s1165(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1165", ReplyAction="http://tempuri.org/ISynoviaApi/s1165Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1165Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1166", ReplyAction="http://tempuri.org/ISynoviaApi/s1166Response")]
        System.Xml.XmlElement s1166(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1166", ReplyAction="http://tempuri.org/ISynoviaApi/s1166Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1166Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1167", ReplyAction="http://tempuri.org/ISynoviaApi/s1167Response")]
        System.Xml.XmlElement s1167(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1167", ReplyAction="http://tempuri.org/ISynoviaApi/s1167Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1167Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1168", ReplyAction="http://tempuri.org/ISynoviaApi/s1168Response")]
        System.Xml.XmlElement s1168(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1168", ReplyAction="http://tempuri.org/ISynoviaApi/s1168Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1168Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1169", ReplyAction="http://tempuri.org/ISynoviaApi/s1169Response")]
        System.Xml.XmlElement s1169(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1169", ReplyAction="http://tempuri.org/ISynoviaApi/s1169Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1169Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1170", ReplyAction="http://tempuri.org/ISynoviaApi/s1170Response")]
        System.Xml.XmlElement s1170(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1170", ReplyAction="http://tempuri.org/ISynoviaApi/s1170Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1170Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1171", ReplyAction="http://tempuri.org/ISynoviaApi/s1171Response")]
        System.Xml.XmlElement s1171(string P1, string P2, string P3, string[] P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1171", ReplyAction="http://tempuri.org/ISynoviaApi/s1171Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1171Async(string P1, string P2, string P3, string[] P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1172", ReplyAction="http://tempuri.org/ISynoviaApi/s1172Response")]
        System.Xml.XmlElement s1172(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1172", ReplyAction="http://tempuri.org/ISynoviaApi/s1172Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1172Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1173", ReplyAction="http://tempuri.org/ISynoviaApi/s1173Response")]
        System.Xml.XmlElement s1173(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1173", ReplyAction="http://tempuri.org/ISynoviaApi/s1173Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1173Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1174", ReplyAction="http://tempuri.org/ISynoviaApi/s1174Response")]
        System.Xml.XmlElement s1174(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1174", ReplyAction="http://tempuri.org/ISynoviaApi/s1174Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1174Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1175", ReplyAction="http://tempuri.org/ISynoviaApi/s1175Response")]
        System.Xml.XmlElement s1175(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1175", ReplyAction="http://tempuri.org/ISynoviaApi/s1175Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1175Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1176", ReplyAction="http://tempuri.org/ISynoviaApi/s1176Response")]
        System.Xml.XmlElement s1176(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1176", ReplyAction="http://tempuri.org/ISynoviaApi/s1176Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1176Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1177", ReplyAction="http://tempuri.org/ISynoviaApi/s1177Response")]
        System.Xml.XmlElement s1177(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1177", ReplyAction="http://tempuri.org/ISynoviaApi/s1177Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1177Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1178", ReplyAction="http://tempuri.org/ISynoviaApi/s1178Response")]
        System.Xml.XmlElement s1178(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1178", ReplyAction="http://tempuri.org/ISynoviaApi/s1178Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1178Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1179", ReplyAction="http://tempuri.org/ISynoviaApi/s1179Response")]
        System.Xml.XmlElement s1179(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1179", ReplyAction="http://tempuri.org/ISynoviaApi/s1179Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1179Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1180", ReplyAction="http://tempuri.org/ISynoviaApi/s1180Response")]
        System.Xml.XmlElement s1180(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1180", ReplyAction="http://tempuri.org/ISynoviaApi/s1180Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1180Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1181", ReplyAction="http://tempuri.org/ISynoviaApi/s1181Response")]
        System.Xml.XmlElement s1181(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1181", ReplyAction="http://tempuri.org/ISynoviaApi/s1181Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1181Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1182", ReplyAction="http://tempuri.org/ISynoviaApi/s1182Response")]
        System.Xml.XmlElement s1182(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1182", ReplyAction="http://tempuri.org/ISynoviaApi/s1182Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1182Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1183", ReplyAction="http://tempuri.org/ISynoviaApi/s1183Response")]
        System.Xml.XmlElement s1183(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1183", ReplyAction="http://tempuri.org/ISynoviaApi/s1183Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1183Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1184", ReplyAction="http://tempuri.org/ISynoviaApi/s1184Response")]
        System.Xml.XmlElement s1184(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1184", ReplyAction="http://tempuri.org/ISynoviaApi/s1184Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1184Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s2001", ReplyAction="http://tempuri.org/ISynoviaApi/s2001Response")]
        System.Xml.XmlElement s2001(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s2001", ReplyAction="http://tempuri.org/ISynoviaApi/s2001Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s2001Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s2002", ReplyAction="http://tempuri.org/ISynoviaApi/s2002Response")]
        System.Xml.XmlElement s2002(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s2002", ReplyAction="http://tempuri.org/ISynoviaApi/s2002Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s2002Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s2003", ReplyAction="http://tempuri.org/ISynoviaApi/s2003Response")]
        System.Xml.XmlElement s2003(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s2003", ReplyAction="http://tempuri.org/ISynoviaApi/s2003Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s2003Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s3001", ReplyAction="http://tempuri.org/ISynoviaApi/s3001Response")]
        System.Xml.XmlElement s3001(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s3001", ReplyAction="http://tempuri.org/ISynoviaApi/s3001Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s3001Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s3002", ReplyAction="http://tempuri.org/ISynoviaApi/s3002Response")]
        string s3002();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s3002", ReplyAction="http://tempuri.org/ISynoviaApi/s3002Response")]
        System.Threading.Tasks.Task<string> s3002Async();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/f0001", ReplyAction="http://tempuri.org/ISynoviaApi/f0001Response")]
        System.Xml.XmlElement f0001(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/f0001", ReplyAction="http://tempuri.org/ISynoviaApi/f0001Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> f0001Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/f0002", ReplyAction="http://tempuri.org/ISynoviaApi/f0002Response")]
        System.Xml.XmlElement f0002(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/f0002", ReplyAction="http://tempuri.org/ISynoviaApi/f0002Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> f0002Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0001", ReplyAction="http://tempuri.org/ISynoviaApi/s0001Response")]
        System.Xml.XmlElement s0001(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0001", ReplyAction="http://tempuri.org/ISynoviaApi/s0001Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0001Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0002", ReplyAction="http://tempuri.org/ISynoviaApi/s0002Response")]
        System.Xml.XmlElement s0002(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0002", ReplyAction="http://tempuri.org/ISynoviaApi/s0002Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0002Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0003", ReplyAction="http://tempuri.org/ISynoviaApi/s0003Response")]
        System.Xml.XmlElement s0003(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0003", ReplyAction="http://tempuri.org/ISynoviaApi/s0003Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0003Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0004", ReplyAction="http://tempuri.org/ISynoviaApi/s0004Response")]
        System.Xml.XmlElement s0004(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0004", ReplyAction="http://tempuri.org/ISynoviaApi/s0004Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0004Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0005", ReplyAction="http://tempuri.org/ISynoviaApi/s0005Response")]
        System.Xml.XmlElement s0005(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0005", ReplyAction="http://tempuri.org/ISynoviaApi/s0005Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0005Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0006", ReplyAction="http://tempuri.org/ISynoviaApi/s0006Response")]
        System.Xml.XmlElement s0006(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0006", ReplyAction="http://tempuri.org/ISynoviaApi/s0006Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0006Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0007", ReplyAction="http://tempuri.org/ISynoviaApi/s0007Response")]
        System.Xml.XmlElement s0007(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0007", ReplyAction="http://tempuri.org/ISynoviaApi/s0007Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0007Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0008", ReplyAction="http://tempuri.org/ISynoviaApi/s0008Response")]
        System.Xml.XmlElement s0008(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0008", ReplyAction="http://tempuri.org/ISynoviaApi/s0008Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0008Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0009", ReplyAction="http://tempuri.org/ISynoviaApi/s0009Response")]
        System.Xml.XmlElement s0009(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0009", ReplyAction="http://tempuri.org/ISynoviaApi/s0009Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0009Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0100", ReplyAction="http://tempuri.org/ISynoviaApi/s0100Response")]
        System.Xml.XmlElement s0100(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0100", ReplyAction="http://tempuri.org/ISynoviaApi/s0100Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0100Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0101", ReplyAction="http://tempuri.org/ISynoviaApi/s0101Response")]
        System.Xml.XmlElement s0101(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0101", ReplyAction="http://tempuri.org/ISynoviaApi/s0101Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0101Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0102", ReplyAction="http://tempuri.org/ISynoviaApi/s0102Response")]
        System.Xml.XmlElement s0102(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0102", ReplyAction="http://tempuri.org/ISynoviaApi/s0102Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0102Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0103", ReplyAction="http://tempuri.org/ISynoviaApi/s0103Response")]
        System.Xml.XmlElement s0103(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0103", ReplyAction="http://tempuri.org/ISynoviaApi/s0103Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0103Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0104", ReplyAction="http://tempuri.org/ISynoviaApi/s0104Response")]
        System.Xml.XmlElement s0104(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0104", ReplyAction="http://tempuri.org/ISynoviaApi/s0104Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0104Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0105", ReplyAction="http://tempuri.org/ISynoviaApi/s0105Response")]
        System.Xml.XmlElement s0105(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0105", ReplyAction="http://tempuri.org/ISynoviaApi/s0105Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0105Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0106", ReplyAction="http://tempuri.org/ISynoviaApi/s0106Response")]
        System.Xml.XmlElement s0106(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0106", ReplyAction="http://tempuri.org/ISynoviaApi/s0106Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0106Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0107", ReplyAction="http://tempuri.org/ISynoviaApi/s0107Response")]
        System.Xml.XmlElement s0107(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0107", ReplyAction="http://tempuri.org/ISynoviaApi/s0107Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0107Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0108", ReplyAction="http://tempuri.org/ISynoviaApi/s0108Response")]
        System.Xml.XmlElement s0108(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0108", ReplyAction="http://tempuri.org/ISynoviaApi/s0108Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0108Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0109", ReplyAction="http://tempuri.org/ISynoviaApi/s0109Response")]
        System.Xml.XmlElement s0109(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0109", ReplyAction="http://tempuri.org/ISynoviaApi/s0109Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0109Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0110", ReplyAction="http://tempuri.org/ISynoviaApi/s0110Response")]
        System.Xml.XmlElement s0110(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0110", ReplyAction="http://tempuri.org/ISynoviaApi/s0110Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0110Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0111", ReplyAction="http://tempuri.org/ISynoviaApi/s0111Response")]
        System.Xml.XmlElement s0111(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0111", ReplyAction="http://tempuri.org/ISynoviaApi/s0111Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0111Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0112", ReplyAction="http://tempuri.org/ISynoviaApi/s0112Response")]
        System.Xml.XmlElement s0112(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0112", ReplyAction="http://tempuri.org/ISynoviaApi/s0112Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0112Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0113", ReplyAction="http://tempuri.org/ISynoviaApi/s0113Response")]
        System.Xml.XmlElement s0113(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0113", ReplyAction="http://tempuri.org/ISynoviaApi/s0113Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0113Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0114", ReplyAction="http://tempuri.org/ISynoviaApi/s0114Response")]
        System.Xml.XmlElement s0114(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0114", ReplyAction="http://tempuri.org/ISynoviaApi/s0114Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0114Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0115", ReplyAction="http://tempuri.org/ISynoviaApi/s0115Response")]
        System.Xml.XmlElement s0115(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0115", ReplyAction="http://tempuri.org/ISynoviaApi/s0115Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0115Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0116", ReplyAction="http://tempuri.org/ISynoviaApi/s0116Response")]
        System.Xml.XmlElement s0116(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0116", ReplyAction="http://tempuri.org/ISynoviaApi/s0116Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0116Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0117", ReplyAction="http://tempuri.org/ISynoviaApi/s0117Response")]
        System.Xml.XmlElement s0117(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0117", ReplyAction="http://tempuri.org/ISynoviaApi/s0117Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0117Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0118", ReplyAction="http://tempuri.org/ISynoviaApi/s0118Response")]
        System.Xml.XmlElement s0118(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0118", ReplyAction="http://tempuri.org/ISynoviaApi/s0118Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0118Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0119", ReplyAction="http://tempuri.org/ISynoviaApi/s0119Response")]
        System.Xml.XmlElement s0119(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0119", ReplyAction="http://tempuri.org/ISynoviaApi/s0119Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0119Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0120", ReplyAction="http://tempuri.org/ISynoviaApi/s0120Response")]
        System.Xml.XmlElement s0120(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0120", ReplyAction="http://tempuri.org/ISynoviaApi/s0120Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0120Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0121", ReplyAction="http://tempuri.org/ISynoviaApi/s0121Response")]
        System.Xml.XmlElement s0121(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0121", ReplyAction="http://tempuri.org/ISynoviaApi/s0121Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0121Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0122", ReplyAction="http://tempuri.org/ISynoviaApi/s0122Response")]
        System.Xml.XmlElement s0122(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0122", ReplyAction="http://tempuri.org/ISynoviaApi/s0122Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0122Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0123", ReplyAction="http://tempuri.org/ISynoviaApi/s0123Response")]
        System.Xml.XmlElement s0123(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0123", ReplyAction="http://tempuri.org/ISynoviaApi/s0123Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0123Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0124", ReplyAction="http://tempuri.org/ISynoviaApi/s0124Response")]
        System.Xml.XmlElement s0124(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0124", ReplyAction="http://tempuri.org/ISynoviaApi/s0124Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0124Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0125", ReplyAction="http://tempuri.org/ISynoviaApi/s0125Response")]
        System.Xml.XmlElement s0125(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0125", ReplyAction="http://tempuri.org/ISynoviaApi/s0125Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0125Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0126", ReplyAction="http://tempuri.org/ISynoviaApi/s0126Response")]
        System.Xml.XmlElement s0126(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0126", ReplyAction="http://tempuri.org/ISynoviaApi/s0126Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0126Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0127", ReplyAction="http://tempuri.org/ISynoviaApi/s0127Response")]
        System.Xml.XmlElement s0127(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0127", ReplyAction="http://tempuri.org/ISynoviaApi/s0127Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0127Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0128", ReplyAction="http://tempuri.org/ISynoviaApi/s0128Response")]
        System.Xml.XmlElement s0128(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0128", ReplyAction="http://tempuri.org/ISynoviaApi/s0128Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0128Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0129", ReplyAction="http://tempuri.org/ISynoviaApi/s0129Response")]
        System.Xml.XmlElement s0129(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0129", ReplyAction="http://tempuri.org/ISynoviaApi/s0129Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0129Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0130", ReplyAction="http://tempuri.org/ISynoviaApi/s0130Response")]
        System.Xml.XmlElement s0130(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0130", ReplyAction="http://tempuri.org/ISynoviaApi/s0130Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0130Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0131", ReplyAction="http://tempuri.org/ISynoviaApi/s0131Response")]
        System.Xml.XmlElement s0131(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0131", ReplyAction="http://tempuri.org/ISynoviaApi/s0131Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0131Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0132", ReplyAction="http://tempuri.org/ISynoviaApi/s0132Response")]
        System.Xml.XmlElement s0132(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0132", ReplyAction="http://tempuri.org/ISynoviaApi/s0132Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0132Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0133", ReplyAction="http://tempuri.org/ISynoviaApi/s0133Response")]
        System.Xml.XmlElement s0133(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0133", ReplyAction="http://tempuri.org/ISynoviaApi/s0133Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0133Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0134", ReplyAction="http://tempuri.org/ISynoviaApi/s0134Response")]
        System.Xml.XmlElement s0134(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0134", ReplyAction="http://tempuri.org/ISynoviaApi/s0134Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0134Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0135", ReplyAction="http://tempuri.org/ISynoviaApi/s0135Response")]
        System.Xml.XmlElement s0135(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0135", ReplyAction="http://tempuri.org/ISynoviaApi/s0135Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0135Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0136", ReplyAction="http://tempuri.org/ISynoviaApi/s0136Response")]
        System.Xml.XmlElement s0136(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0136", ReplyAction="http://tempuri.org/ISynoviaApi/s0136Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0136Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0137", ReplyAction="http://tempuri.org/ISynoviaApi/s0137Response")]
        System.Xml.XmlElement s0137(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0137", ReplyAction="http://tempuri.org/ISynoviaApi/s0137Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0137Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0138", ReplyAction="http://tempuri.org/ISynoviaApi/s0138Response")]
        System.Xml.XmlElement s0138(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0138", ReplyAction="http://tempuri.org/ISynoviaApi/s0138Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0138Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0139", ReplyAction="http://tempuri.org/ISynoviaApi/s0139Response")]
        System.Xml.XmlElement s0139(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0139", ReplyAction="http://tempuri.org/ISynoviaApi/s0139Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0139Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0140", ReplyAction="http://tempuri.org/ISynoviaApi/s0140Response")]
        System.Xml.XmlElement s0140(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0140", ReplyAction="http://tempuri.org/ISynoviaApi/s0140Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0140Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0141", ReplyAction="http://tempuri.org/ISynoviaApi/s0141Response")]
        System.Xml.XmlElement s0141(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0141", ReplyAction="http://tempuri.org/ISynoviaApi/s0141Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0141Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0142", ReplyAction="http://tempuri.org/ISynoviaApi/s0142Response")]
        System.Xml.XmlElement s0142(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0142", ReplyAction="http://tempuri.org/ISynoviaApi/s0142Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0142Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0143", ReplyAction="http://tempuri.org/ISynoviaApi/s0143Response")]
        System.Xml.XmlElement s0143(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0143", ReplyAction="http://tempuri.org/ISynoviaApi/s0143Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0143Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0144", ReplyAction="http://tempuri.org/ISynoviaApi/s0144Response")]
        System.Xml.XmlElement s0144(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0144", ReplyAction="http://tempuri.org/ISynoviaApi/s0144Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0144Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0145", ReplyAction="http://tempuri.org/ISynoviaApi/s0145Response")]
        System.Xml.XmlElement s0145(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0145", ReplyAction="http://tempuri.org/ISynoviaApi/s0145Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0145Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0146", ReplyAction="http://tempuri.org/ISynoviaApi/s0146Response")]
        System.Xml.XmlElement s0146(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0146", ReplyAction="http://tempuri.org/ISynoviaApi/s0146Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0146Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0147", ReplyAction="http://tempuri.org/ISynoviaApi/s0147Response")]
        System.Xml.XmlElement s0147(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0147", ReplyAction="http://tempuri.org/ISynoviaApi/s0147Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0147Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0148", ReplyAction="http://tempuri.org/ISynoviaApi/s0148Response")]
        System.Xml.XmlElement s0148(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0148", ReplyAction="http://tempuri.org/ISynoviaApi/s0148Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0148Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0149", ReplyAction="http://tempuri.org/ISynoviaApi/s0149Response")]
        System.Xml.XmlElement s0149(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0149", ReplyAction="http://tempuri.org/ISynoviaApi/s0149Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0149Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0150", ReplyAction="http://tempuri.org/ISynoviaApi/s0150Response")]
        System.Xml.XmlElement s0150(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s0150", ReplyAction="http://tempuri.org/ISynoviaApi/s0150Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s0150Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1001", ReplyAction="http://tempuri.org/ISynoviaApi/s1001Response")]
        System.Xml.XmlElement s1001(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1001", ReplyAction="http://tempuri.org/ISynoviaApi/s1001Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1001Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1002", ReplyAction="http://tempuri.org/ISynoviaApi/s1002Response")]
        System.Xml.XmlElement s1002(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1002", ReplyAction="http://tempuri.org/ISynoviaApi/s1002Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1002Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1003", ReplyAction="http://tempuri.org/ISynoviaApi/s1003Response")]
        System.Xml.XmlElement s1003(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1003", ReplyAction="http://tempuri.org/ISynoviaApi/s1003Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1003Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1004", ReplyAction="http://tempuri.org/ISynoviaApi/s1004Response")]
        System.Xml.XmlElement s1004(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1004", ReplyAction="http://tempuri.org/ISynoviaApi/s1004Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1004Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1005", ReplyAction="http://tempuri.org/ISynoviaApi/s1005Response")]
        System.Xml.XmlElement s1005(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1005", ReplyAction="http://tempuri.org/ISynoviaApi/s1005Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1005Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1006", ReplyAction="http://tempuri.org/ISynoviaApi/s1006Response")]
        System.Xml.XmlElement s1006(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1006", ReplyAction="http://tempuri.org/ISynoviaApi/s1006Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1006Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1007", ReplyAction="http://tempuri.org/ISynoviaApi/s1007Response")]
        System.Xml.XmlElement s1007(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1007", ReplyAction="http://tempuri.org/ISynoviaApi/s1007Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1007Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1008", ReplyAction="http://tempuri.org/ISynoviaApi/s1008Response")]
        System.Xml.XmlElement s1008(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1008", ReplyAction="http://tempuri.org/ISynoviaApi/s1008Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1008Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1009", ReplyAction="http://tempuri.org/ISynoviaApi/s1009Response")]
        System.Xml.XmlElement s1009(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1009", ReplyAction="http://tempuri.org/ISynoviaApi/s1009Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1009Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1010", ReplyAction="http://tempuri.org/ISynoviaApi/s1010Response")]
        System.Xml.XmlElement s1010(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1010", ReplyAction="http://tempuri.org/ISynoviaApi/s1010Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1010Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1011", ReplyAction="http://tempuri.org/ISynoviaApi/s1011Response")]
        System.Xml.XmlElement s1011(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1011", ReplyAction="http://tempuri.org/ISynoviaApi/s1011Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1011Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1012", ReplyAction="http://tempuri.org/ISynoviaApi/s1012Response")]
        System.Xml.XmlElement s1012(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1012", ReplyAction="http://tempuri.org/ISynoviaApi/s1012Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1012Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1013", ReplyAction="http://tempuri.org/ISynoviaApi/s1013Response")]
        System.Xml.XmlElement s1013(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1013", ReplyAction="http://tempuri.org/ISynoviaApi/s1013Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1013Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1014", ReplyAction="http://tempuri.org/ISynoviaApi/s1014Response")]
        System.Xml.XmlElement s1014(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1014", ReplyAction="http://tempuri.org/ISynoviaApi/s1014Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1014Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1015", ReplyAction="http://tempuri.org/ISynoviaApi/s1015Response")]
        System.Xml.XmlElement s1015(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1015", ReplyAction="http://tempuri.org/ISynoviaApi/s1015Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1015Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1016", ReplyAction="http://tempuri.org/ISynoviaApi/s1016Response")]
        System.Xml.XmlElement s1016(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1016", ReplyAction="http://tempuri.org/ISynoviaApi/s1016Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1016Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1017", ReplyAction="http://tempuri.org/ISynoviaApi/s1017Response")]
        System.Xml.XmlElement s1017(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1017", ReplyAction="http://tempuri.org/ISynoviaApi/s1017Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1017Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1018", ReplyAction="http://tempuri.org/ISynoviaApi/s1018Response")]
        System.Xml.XmlElement s1018(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1018", ReplyAction="http://tempuri.org/ISynoviaApi/s1018Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1018Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1019", ReplyAction="http://tempuri.org/ISynoviaApi/s1019Response")]
        System.Xml.XmlElement s1019(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1019", ReplyAction="http://tempuri.org/ISynoviaApi/s1019Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1019Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1020", ReplyAction="http://tempuri.org/ISynoviaApi/s1020Response")]
        System.Xml.XmlElement s1020(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1020", ReplyAction="http://tempuri.org/ISynoviaApi/s1020Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1020Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1021", ReplyAction="http://tempuri.org/ISynoviaApi/s1021Response")]
        System.Xml.XmlElement s1021(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1021", ReplyAction="http://tempuri.org/ISynoviaApi/s1021Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1021Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1022", ReplyAction="http://tempuri.org/ISynoviaApi/s1022Response")]
        System.Xml.XmlElement s1022(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1022", ReplyAction="http://tempuri.org/ISynoviaApi/s1022Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1022Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1023", ReplyAction="http://tempuri.org/ISynoviaApi/s1023Response")]
        System.Xml.XmlElement s1023(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1023", ReplyAction="http://tempuri.org/ISynoviaApi/s1023Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1023Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1024", ReplyAction="http://tempuri.org/ISynoviaApi/s1024Response")]
        System.Xml.XmlElement s1024(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1024", ReplyAction="http://tempuri.org/ISynoviaApi/s1024Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1024Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1025", ReplyAction="http://tempuri.org/ISynoviaApi/s1025Response")]
        System.Xml.XmlElement s1025(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1025", ReplyAction="http://tempuri.org/ISynoviaApi/s1025Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1025Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1026", ReplyAction="http://tempuri.org/ISynoviaApi/s1026Response")]
        System.Xml.XmlElement s1026(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1026", ReplyAction="http://tempuri.org/ISynoviaApi/s1026Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1026Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1027", ReplyAction="http://tempuri.org/ISynoviaApi/s1027Response")]
        System.Xml.XmlElement s1027(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1027", ReplyAction="http://tempuri.org/ISynoviaApi/s1027Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1027Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1028", ReplyAction="http://tempuri.org/ISynoviaApi/s1028Response")]
        System.Xml.XmlElement s1028(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1028", ReplyAction="http://tempuri.org/ISynoviaApi/s1028Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1028Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1029", ReplyAction="http://tempuri.org/ISynoviaApi/s1029Response")]
        System.Xml.XmlElement s1029(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1029", ReplyAction="http://tempuri.org/ISynoviaApi/s1029Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1029Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1030", ReplyAction="http://tempuri.org/ISynoviaApi/s1030Response")]
        System.Xml.XmlElement s1030(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1030", ReplyAction="http://tempuri.org/ISynoviaApi/s1030Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1030Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1099", ReplyAction="http://tempuri.org/ISynoviaApi/s1099Response")]
        System.Xml.XmlElement s1099(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1099", ReplyAction="http://tempuri.org/ISynoviaApi/s1099Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1099Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1100", ReplyAction="http://tempuri.org/ISynoviaApi/s1100Response")]
        System.Xml.XmlElement s1100(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1100", ReplyAction="http://tempuri.org/ISynoviaApi/s1100Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1100Async(string P1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1101", ReplyAction="http://tempuri.org/ISynoviaApi/s1101Response")]
        System.Xml.XmlElement s1101(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1101", ReplyAction="http://tempuri.org/ISynoviaApi/s1101Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1101Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1102", ReplyAction="http://tempuri.org/ISynoviaApi/s1102Response")]
        System.Xml.XmlElement s1102(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1102", ReplyAction="http://tempuri.org/ISynoviaApi/s1102Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1102Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1103", ReplyAction="http://tempuri.org/ISynoviaApi/s1103Response")]
        System.Xml.XmlElement s1103(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1103", ReplyAction="http://tempuri.org/ISynoviaApi/s1103Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1103Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1104", ReplyAction="http://tempuri.org/ISynoviaApi/s1104Response")]
        System.Xml.XmlElement s1104(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1104", ReplyAction="http://tempuri.org/ISynoviaApi/s1104Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1104Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1105", ReplyAction="http://tempuri.org/ISynoviaApi/s1105Response")]
        System.Xml.XmlElement s1105(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1105", ReplyAction="http://tempuri.org/ISynoviaApi/s1105Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1105Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1106", ReplyAction="http://tempuri.org/ISynoviaApi/s1106Response")]
        System.Xml.XmlElement s1106(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1106", ReplyAction="http://tempuri.org/ISynoviaApi/s1106Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1106Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1107", ReplyAction="http://tempuri.org/ISynoviaApi/s1107Response")]
        System.Xml.XmlElement s1107(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1107", ReplyAction="http://tempuri.org/ISynoviaApi/s1107Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1107Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1108", ReplyAction="http://tempuri.org/ISynoviaApi/s1108Response")]
        System.Xml.XmlElement s1108(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1108", ReplyAction="http://tempuri.org/ISynoviaApi/s1108Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1108Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1109", ReplyAction="http://tempuri.org/ISynoviaApi/s1109Response")]
        System.Xml.XmlElement s1109(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1109", ReplyAction="http://tempuri.org/ISynoviaApi/s1109Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1109Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1110", ReplyAction="http://tempuri.org/ISynoviaApi/s1110Response")]
        System.Xml.XmlElement s1110(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1110", ReplyAction="http://tempuri.org/ISynoviaApi/s1110Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1110Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1111", ReplyAction="http://tempuri.org/ISynoviaApi/s1111Response")]
        System.Xml.XmlElement s1111(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1111", ReplyAction="http://tempuri.org/ISynoviaApi/s1111Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1111Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1112", ReplyAction="http://tempuri.org/ISynoviaApi/s1112Response")]
        System.Xml.XmlElement s1112(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1112", ReplyAction="http://tempuri.org/ISynoviaApi/s1112Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1112Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1113", ReplyAction="http://tempuri.org/ISynoviaApi/s1113Response")]
        System.Xml.XmlElement s1113(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1113", ReplyAction="http://tempuri.org/ISynoviaApi/s1113Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1113Async(string P1, string P2, string P3, string P4, string P5);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1114", ReplyAction="http://tempuri.org/ISynoviaApi/s1114Response")]
        System.Xml.XmlElement s1114(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1114", ReplyAction="http://tempuri.org/ISynoviaApi/s1114Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1114Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1115", ReplyAction="http://tempuri.org/ISynoviaApi/s1115Response")]
        System.Xml.XmlElement s1115(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1115", ReplyAction="http://tempuri.org/ISynoviaApi/s1115Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1115Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1116", ReplyAction="http://tempuri.org/ISynoviaApi/s1116Response")]
        System.Xml.XmlElement s1116(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1116", ReplyAction="http://tempuri.org/ISynoviaApi/s1116Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1116Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1117", ReplyAction="http://tempuri.org/ISynoviaApi/s1117Response")]
        System.Xml.XmlElement s1117(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1117", ReplyAction="http://tempuri.org/ISynoviaApi/s1117Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1117Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1118", ReplyAction="http://tempuri.org/ISynoviaApi/s1118Response")]
        System.Xml.XmlElement s1118(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1118", ReplyAction="http://tempuri.org/ISynoviaApi/s1118Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1118Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1120", ReplyAction="http://tempuri.org/ISynoviaApi/s1120Response")]
        System.Xml.XmlElement s1120(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1120", ReplyAction="http://tempuri.org/ISynoviaApi/s1120Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1120Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1121", ReplyAction="http://tempuri.org/ISynoviaApi/s1121Response")]
        System.Xml.XmlElement s1121(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1121", ReplyAction="http://tempuri.org/ISynoviaApi/s1121Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1121Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1122", ReplyAction="http://tempuri.org/ISynoviaApi/s1122Response")]
        System.Xml.XmlElement s1122(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10, string P11);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1122", ReplyAction="http://tempuri.org/ISynoviaApi/s1122Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1122Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10, string P11);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1123", ReplyAction="http://tempuri.org/ISynoviaApi/s1123Response")]
        System.Xml.XmlElement s1123(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1123", ReplyAction="http://tempuri.org/ISynoviaApi/s1123Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1123Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1124", ReplyAction="http://tempuri.org/ISynoviaApi/s1124Response")]
        System.Xml.XmlElement s1124(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1124", ReplyAction="http://tempuri.org/ISynoviaApi/s1124Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1124Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1125", ReplyAction="http://tempuri.org/ISynoviaApi/s1125Response")]
        System.Xml.XmlElement s1125(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10, string P11, string P12, string P13, string P14);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1125", ReplyAction="http://tempuri.org/ISynoviaApi/s1125Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1125Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8, string P9, string P10, string P11, string P12, string P13, string P14);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1126", ReplyAction="http://tempuri.org/ISynoviaApi/s1126Response")]
        System.Xml.XmlElement s1126(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1126", ReplyAction="http://tempuri.org/ISynoviaApi/s1126Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1126Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1127", ReplyAction="http://tempuri.org/ISynoviaApi/s1127Response")]
        System.Xml.XmlElement s1127(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1127", ReplyAction="http://tempuri.org/ISynoviaApi/s1127Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1127Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1128", ReplyAction="http://tempuri.org/ISynoviaApi/s1128Response")]
        System.Xml.XmlElement s1128(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1128", ReplyAction="http://tempuri.org/ISynoviaApi/s1128Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1128Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1129", ReplyAction="http://tempuri.org/ISynoviaApi/s1129Response")]
        System.Xml.XmlElement s1129(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1129", ReplyAction="http://tempuri.org/ISynoviaApi/s1129Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1129Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1130", ReplyAction="http://tempuri.org/ISynoviaApi/s1130Response")]
        System.Xml.XmlElement s1130(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1130", ReplyAction="http://tempuri.org/ISynoviaApi/s1130Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1130Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1131", ReplyAction="http://tempuri.org/ISynoviaApi/s1131Response")]
        System.Xml.XmlElement s1131(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1131", ReplyAction="http://tempuri.org/ISynoviaApi/s1131Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1131Async(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1132", ReplyAction="http://tempuri.org/ISynoviaApi/s1132Response")]
        System.Xml.XmlElement s1132(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1132", ReplyAction="http://tempuri.org/ISynoviaApi/s1132Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1132Async(string P1, string P2, string P3);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1133", ReplyAction="http://tempuri.org/ISynoviaApi/s1133Response")]
        System.Xml.XmlElement s1133(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1133", ReplyAction="http://tempuri.org/ISynoviaApi/s1133Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1133Async(string P1, string P2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1134", ReplyAction="http://tempuri.org/ISynoviaApi/s1134Response")]
        System.Xml.XmlElement s1134(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1134", ReplyAction="http://tempuri.org/ISynoviaApi/s1134Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1134Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1135", ReplyAction="http://tempuri.org/ISynoviaApi/s1135Response")]
        System.Xml.XmlElement s1135(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1135", ReplyAction="http://tempuri.org/ISynoviaApi/s1135Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1135Async(string P1, string P2, string P3, string P4, string P5, string P6);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1136", ReplyAction="http://tempuri.org/ISynoviaApi/s1136Response")]
        System.Xml.XmlElement s1136(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1136", ReplyAction="http://tempuri.org/ISynoviaApi/s1136Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1136Async(string P1, string P2, string P3, string P4, string P5, string P6, string P7, string P8);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1137", ReplyAction="http://tempuri.org/ISynoviaApi/s1137Response")]
        System.Xml.XmlElement s1137(string P1, string P2, string P3, string P4);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISynoviaApi/s1137", ReplyAction="http://tempuri.org/ISynoviaApi/s1137Response")]
        System.Threading.Tasks.Task<System.Xml.XmlElement> s1137Async(string P1, string P2, string P3, string P4);
    }
}
