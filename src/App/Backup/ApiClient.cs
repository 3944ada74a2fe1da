using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using RestSharp;
using Support;

namespace App.Backup
{
    class ApiClient
    {
        public const string PostMethod = "POST";

        public const string GetMethod = "GET";

        public const string BaseUrl = "http://service.example/api/app/";

        public const string BuyLicenseEndpoint = "buy_license";

        public void SendRequest(Dictionary<string, object> parameters, Action<ApiResult> callback)
        {
            this.SendSignedRequest(Strings.DefaultEndpoint(), parameters, callback);
        }

        public void SendSignedRequest(string endpoint, Dictionary<string, object> parameters, Action<ApiResult> callback)
        {
            parameters.Add(Strings.DeviceInfoKey(), DeviceInfo.GetInfo());
            parameters.Add(Strings.MachineIdKey(), LicenseManager.GetMachineId());
            parameters.Add(Strings.RegistrySubKeyKey(), AppConstants.RegistrySubKey);
            parameters.Add(Strings.ResourceSuffixKey(), AppConstants.ResourceSuffix);
            string text = Strings.ApiUrlPrefix() + endpoint;
            string text2 = ApiClient.EncryptAes(JsonConvert.SerializeObject(parameters), this.ComputeApiKey());
            if (text2 == null)
            {
                text2 = Strings.Empty();
            }
            ApiClient.ExecuteRequest(Strings.PostMethodName(), text, text2, this.CreateAuthHeaders(), delegate (string result)
            {
                this.HandleResponse(result, callback);
            }, delegate (string error)
            {
                this.HandleError(error, callback);
            });
        }

        private void HandleResponse(string response, Action<ApiResult> callback)
        {
            ApiResult apiResult = new ApiResult(false, Strings.Empty());
            if (response == null)
            {
                apiResult = new ApiResult(false, Strings.NoResponseMessage());
            }
            else
            {
                try
                {
                    response = ApiClient.DecryptAes(response, this.ComputeApiKey());
                    if (response != null)
                    {
                        apiResult = new ApiResult(JsonConvert.DeserializeObject<Dictionary<string, object>>(response));
                    }
                    else
                    {
                        apiResult = new ApiResult(false, Strings.InvalidResponseMessage());
                    }
                }
                catch
                {
                    apiResult = new ApiResult(false, Strings.InvalidResponseMessage());
                }
            }
            if (callback != null)
            {
                callback(apiResult);
            }
        }

        private void HandleError(string error, Action<ApiResult> callback)
        {
            ApiResult apiResult = new ApiResult(false, Strings.ConnectionErrorMessage());
            if (callback != null)
            {
                callback(apiResult);
            }
        }

        private Dictionary<string, string> CreateAuthHeaders()
        {
            return new Dictionary<string, string>
            {
                { Strings.AuthorizationHeader(), Strings.AuthorizationPrefix() + ComputeSha1Hex(LicenseManager.GetMachineId()) }
            };
        }

        public string ComputeApiKey()
        {
            string text = ComputeSha1Hex(LicenseManager.GetMachineId());
            text = text + ComputeSha1Hex(text) + text;
            text = ComputeSha1Hex(text);
            return text.Substring(0, 32);
        }

        public static void ExecuteRequest(string method, string url, Action<string> onSuccess, Action<string> onError)
        {
            ExecuteRequest(method, url, new Dictionary<string, string>(), new Dictionary<string, string>(), onSuccess, onError);
        }

        public static void ExecuteRequest(string method, string url, Dictionary<string, string> parameters, Dictionary<string, string> headers, Action<string> onSuccess, Action<string> onError)
        {
            RestRequest restRequest = new RestRequest((RestSharp.Method)Enum.Parse(typeof(Method), method));
            restRequest.AddHeader(Strings.RequestHeaderName(), Strings.RequestHeaderValue());
            foreach (string text in parameters.Keys)
            {
                restRequest.AddParameter(text, parameters[text]);
            }
            ExecuteRequest(url, restRequest, headers, onSuccess, onError);
        }

        public static void ExecuteRequest(string method, string url, string body, Dictionary<string, string> headers, Action<string> onSuccess, Action<string> onError)
        {
            RestRequest restRequest = new RestRequest((RestSharp.Method)Enum.Parse(typeof(Method), method, true));
            restRequest.AddHeader(Strings.RequestHeaderName(), Strings.RequestHeaderValue());
            restRequest.AddParameter(Strings.BodyParameterName(), body, RestSharp.ParameterType.RequestBody);
            ExecuteRequest(url, restRequest, headers, onSuccess, onError);
        }

        private static void ExecuteRequest(string url, RestRequest request, Dictionary<string, string> headers, Action<string> onSuccess, Action<string> onError)
        {
            RestClient restClient = new RestClient(url);
            restClient.Timeout = 60000;
            foreach (string text in headers.Keys)
            {
                request.AddHeader(text, headers[text]);
            }
            AsyncRunner.Run(new Func<RestClient, IRestResponse>(client => client.Execute(request)), delegate (IRestResponse result)
            {
                if (!string.IsNullOrEmpty(result.Content) || result.ErrorException == null)
                {
                    if (onSuccess != null)
                    {
                        onSuccess(result.Content);
                    }
                    return;
                }
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    if (onError != null)
                    {
                        onError(result.ErrorMessage);
                    }
                    return;
                }
                if (onError != null)
                {
                    onError(result.StatusDescription);
                }
            }, restClient);
        }

        public static string ComputeSha1Hex(string input)
        {
            SHA1Managed sha1Managed = new SHA1Managed();
            byte[] bytes = new UTF8Encoding().GetBytes(input);
            byte[] array = sha1Managed.ComputeHash(bytes);
            string text = Strings.Empty();
            foreach (byte value in array)
            {
                text += string.Format(Strings.HexByteFormat(), value);
            }
            return text;
        }

        public static string EncryptAes(string plainText, string key)
        {
            string result;
            try
            {
                string text = ApiClient.ComputeSha1Hex(ApiClient.ComputeSha1Hex(key) + key);
                int ivLength = 16;
                string text2 = text.Substring(0, ivLength);
                string text3 = null;
                using (AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider())
                {
                    aesCryptoServiceProvider.Mode = CipherMode.CBC;
                    aesCryptoServiceProvider.Padding = PaddingMode.PKCS7;
                    aesCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(key);
                    aesCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(text2);
                    ICryptoTransform cryptoTransform = aesCryptoServiceProvider.CreateEncryptor(aesCryptoServiceProvider.Key, aesCryptoServiceProvider.IV);
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                        {
                            using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                            {
                                streamWriter.Write(plainText);
                            }
                            text3 = Convert.ToBase64String(memoryStream.ToArray());
                        }
                    }
                }
                result = text3;
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        public static string DecryptAes(string cipherText, string key)
        {
            string result;
            try
            {
                string text = ApiClient.ComputeSha1Hex(ApiClient.ComputeSha1Hex(key) + key);
                int ivLength = 16;
                string text2 = text.Substring(0, ivLength);
                string text3 = null;
                using (AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider())
                {
                    aesCryptoServiceProvider.Mode = CipherMode.CBC;
                    aesCryptoServiceProvider.Padding = PaddingMode.PKCS7;
                    aesCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(key);
                    aesCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(text2);
                    ICryptoTransform cryptoTransform = aesCryptoServiceProvider.CreateDecryptor(aesCryptoServiceProvider.Key, aesCryptoServiceProvider.IV);
                    using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cipherText)))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
                        {
                            using (StreamReader streamReader = new StreamReader(cryptoStream))
                            {
                                text3 = streamReader.ReadToEnd();
                            }
                        }
                    }
                }
                result = text3;
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }
    }
}
