using FASTER.Business;
using FASTER.Business.Helper;
using Newtonsoft.Json;
using System;
using FASTER.Business.SynoviaApiServiceReference;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml;
using FASTER.Application.Common;

namespace FASTER.Business.Helper
{
    public class DownloadHelper
    {
        /// <summary>
        /// Execute s0136 api from Synovia
        /// </summary>
        /// <param name="client">Synovia's Soap Client Object</param>
        /// <param name="parameters">Various parameters to configure the result. Supported values for 's0136' is {'CustomerAPIKey','VehicleType','FleetIDS','VehicleIDS'}</param>
        /// <param name="downloadedJson">out variable containing the json content that is retrieved from the external api </param>
        /// <returns>Negative number means error occurred. 0 means success but the retrieved count is 0. Positive integer is the count of the retrieved data and the json content will be passed thru 'downloadedJson' </returns>
        static int Execute_s0136(SynoviaApiClient client,Dictionary<string,string> parameters, ref string downloadedJson)
        {
            // The result stays -1 on an exception, or when the status code is neither 0 nor 1.
            int result = -1; // pre-state its error
            string CustomerAPIKey = string.Empty;
            // Defaults to "0" when the caller omits VehicleType. The other values default to empty
            // strings.
            string VehicleType = "0";
            string FleetIDS = string.Empty;
            string VehicleIDS = string.Empty;
            try
            {
                if (parameters != null)
                {
                    foreach (KeyValuePair<string, string> param in parameters)
                    {
                        // Keys are matched case-insensitively. Unknown keys are ignored, and a
                        // later duplicate key differing only in case overwrites an earlier one.
                        switch (param.Key.ToUpperInvariant())
                        {
                            case "CUSTOMERAPIKEY":
                                CustomerAPIKey = param.Value;
                                break;
                            case "VEHICLETYPE":
                                VehicleType = param.Value;
                                break;
                            case "FLEETIDS":
                                FleetIDS = param.Value;
                                break;
                            case "VEHICLEIDS":
                                VehicleIDS = param.Value;
                                break;
                            default:
                                break;
                        }
                    }
                }

                XmlElement resxml = client.s0136(CustomerAPIKey, VehicleType, FleetIDS, VehicleIDS);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(resxml.OuterXml);
                int returncode = -1;
                // The first Status element's Code attribute decides the result. If the element or
                // attribute is missing, this throws, and the catch block returns -1. An unparsable
                // code leaves 0 and is treated as success.
                Int32.TryParse(doc.GetElementsByTagName("Status")[0].Attributes["Code"].Value, out returncode);

                switch (returncode)
                {
                    case 0: // success
                        // The count is of EngineStatus elements anywhere in the response. For
                        // example, three vehicles give 3.
                        result = doc.GetElementsByTagName("EngineStatus").Count; //only number of row containing 'EngineStatus' is meaningful
                        break;
                    case 1: // no data
                        result = 0;
                        break;
                    default: // other error
                            break;
                }
                // return as json
                downloadedJson = JsonConvert.SerializeXmlNode(doc);
            }
            catch (Exception exp)
            {
                Logger.Error(exp.Message);
                // On failure the out value holds the exception text, not JSON.
                downloadedJson = exp.ToString();
            }

            return result;
        }
        /// <summary>
        /// Execute api call arguments depends on the api id.
        /// </summary>
        /// <param name="apiURL">Custom setting 'SynoviaApiURL'.It shall match synovia client setting 'SynoviaApiClient' of endpoint property 'address'</param>
        /// <param name="apiID">api id; only 's0136' is supported</param>
        /// <param name="parameters">Various parameters to configure the result</param>
        /// supported values for 's0136' is {'CustomerAPIKey','VehicleType','FleetIDS','VehicleIDS'}
        /// <param name="downloadedJson">out variable containing the json content that is retrieved from the external api </param>
        /// <returns>Negative number if its error, 0 returned if there is no retrieved data, positive value is the count of retrieved data</returns>
        public static int SynoviaApiDownloaderExecution(string apiURL, string apiID, Dictionary<string, string> parameters, ref string downloadedJson)
        {
            int result = -1;
            // The endpoint configuration name is fixed, and the given URL overrides its address.
            SynoviaApiClient client = new SynoviaApiClient("BasicHttpBinding_ISynoviaApi", apiURL);
            ((HttpBindingBase)client.Endpoint.Binding).MaxReceivedMessageSize = int.MaxValue;
            //  supported values for 's0136' is {'CustomerAPIKey','VehicleType','FleetIDS','VehicleIDS'}
            if (apiID.ToUpperInvariant() == "S0136")
            {
                result = Execute_s0136(client, parameters, ref downloadedJson);
            }
            else
            {
                // An unsupported ID returns -1 with a plain message, not JSON. A null apiID throws
                // here instead of returning.
                downloadedJson = "Synovia API " + apiID + " is not supported";
            }
            return result;
        }
    }
}
