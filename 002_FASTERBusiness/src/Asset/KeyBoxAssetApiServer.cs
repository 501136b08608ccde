using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Represents the API service for managing asset-related operations for Key Box.
    /// </summary>
    /// <remarks>This class interacts with an external API to update asset data for Key Box.
    /// It uses an HTTP client to communicate with the API and sends JSON payloads.</remarks>
    public class KeyBoxAssetApiServer : IDisposable
    {
        private readonly HttpClient _httpClient;

        public KeyBoxAssetApiServer()
        {
            // The host is always localhost. Only the application path segment comes from
            // configuration, and the trailing "/v1/" lets relative request paths append to it.
            _httpClient = new HttpClient
            {
                BaseAddress = new Uri($"http://localhost/{GetMotorPoolWebApiAppName()}/v1/")
            };

            string GetMotorPoolWebApiAppName()
            {
                // The resource value is the default. It is replaced only when the customer detail
                // holds a non-blank string.
                string appName = StringResources.MotorPoolWebApiAppName;
                try
                {
                    CustomerDetailsInfo customerDetailInfo = CustomerDetailsInfo.GetCustomerDetailsInfo<string>("MotorPool Application Name");
                    // A customer detail that is missing or blank keeps the default name.
                    if (string.IsNullOrWhiteSpace(customerDetailInfo.StringValue).Equals(false))
                    {
                        appName = customerDetailInfo.StringValue;
                    }
                }
                catch(Exception ex)
                {
                    // A lookup failure is logged, not rethrown, so the client is still built using
                    // the default name.
                    Logger.Warning("Failed to get MotorPool Application Name from Customer Details. Exception: {0}", ex);
                }
                return appName;
            }
        }

        /// <summary>
        /// Sends an asynchronous PUT request to update asset data with the specified asset number and serial number.
        /// </summary>
        /// <remarks>This method sends a PUT request to the configured API endpoint to update asset data.
        /// The request payload includes the asset number and serial number, serialized as JSON. If the API call fails
        /// or the response cannot be processed, an exception is thrown with details about the error.</remarks>
        /// <param name="assetNumber">The asset number to be updated.</param>
        /// <param name="serialNumber">The serial number of the asset to be updated.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the response content as a string.</returns>
        /// <exception cref="Exception">Thrown if the API call fails, returns a non-success status code, or an unexpected error occurs during processing.</exception>
        public async Task<string> PutAssetDataAsync(string assetNumber, string serialNumber)
        {
            try
            {
                var payload = new
                {
                    AssetNumber = assetNumber,
                    SerialNumber = serialNumber
                };
                var jsonContent = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await _httpClient.PutAsync($"KeyBox/Asset/Number",
                    jsonContent);
                    
                // A non-success status becomes an HttpRequestException, which the first catch
                // handles. All failures are rewrapped in a plain Exception that keeps the original
                // as its inner exception.
                response.EnsureSuccessStatusCode();
                    
                return await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException ex)
            {
                // Handle other HTTP-related errors
                throw new Exception("Failed to call AssetNumber API: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                // Handle any unexpected errors
                throw new Exception("An error occurred while processing the request: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Updates the asset data synchronously by calling the asynchronous update method. Unwraps and rethrows the inner exception if present.
        /// </summary>
        /// <param name="assetNumber">The asset number to be updated.</param>
        /// <param name="serialNumber">The serial number of the asset to be updated.</param>
        public string PutAssetData(string assetNumber, string serialNumber)
        {
            try
            {
                // Running the call through Task.Run moves the async work off the caller's
                // synchronization context, so blocking on the result here does not deadlock on it.
                // GetAwaiter().GetResult() rethrows the task's exception directly rather than
                // wrapping it.
                return Task.Run(() => PutAssetDataAsync(assetNumber, serialNumber)).GetAwaiter().GetResult();
            }
            catch (AggregateException ex)
            {
                // This unwraps only when an AggregateException reaches this point, and rethrowing
                // this way resets the stack trace of the inner exception.
                throw ex.InnerException ?? ex;
            }
        }

        /// <summary>
        /// Releases the resources used by the object.
        /// </summary>
        /// <remarks>This method disposes of the underlying HTTP client to free unmanaged resources. It
        /// should be called when the object is no longer needed to prevent resource leaks.</remarks>
        public void Dispose()
        {
            _httpClient?.Dispose();
        }
    }
}
