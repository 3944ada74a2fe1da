using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Backup
{
    /// <summary>
    /// Wraps one server response: a success flag, a user-facing message and every field the
    /// response carried.
    /// </summary>
    class ApiResult
    {
        //---------------------------
        // Fields
        //---------------------------
        
        private const string StatusKey = "status";
        private const string MessageKey = "message";

        private bool success; // Status - true for response was graceful, false otherwise
        private string message = ""; // The message to display in the app for the user to see

        // A dictionary of all the objects returned by the response, whatever objects those are
        private Dictionary<string, object> data = new Dictionary<string, object>();
        //---------------------------
        // Constructors
        //---------------------------

        public ApiResult(bool status, string text)
        {
            success = status;
            message = text;
        }

        /// <summary>
        /// Any failure reading status or message, such as a missing key or a value Convert cannot
        /// turn into a bool, leaves success false, a fixed fallback message and an empty data
        /// dictionary.
        /// </summary>
        public ApiResult(Dictionary<string, object> response)
        {
            try
            {
                // Convert.ToBoolean accepts bools, numbers (non-zero is true) and the strings
                // "True"/"False"; any other value throws and lands in the catch.
                success = Convert.ToBoolean(response[Support.Strings.daf()]);
                message = response[Support.Strings.dag()].ToString();

                // Keep all the objects of the response, status and message included
                data = response;
            }
            catch (Exception)
            {
                success = false;
                message = Support.Strings.dah();
            }
        }

        //---------------------------
        // Methods
        //---------------------------

        public bool IsSuccess()
        {
            return success;
        }

        public string Message()
        {
            return message;
        }

        public Dictionary<string, object> Data()
        {
            return data;
        }

        // Return the object stored under the key, or the given default if the key is missing
        public object GetValue(string key, object defaultValue = null)
        {
            // A key that is present with a null value returns null, not defaultValue.
            if (!data.ContainsKey(key))
            {
                return defaultValue;
            }
            return data[key];
        }

        /// <summary>
        /// Returns null when the key is absent, but an empty list when the value is not a JArray or
        /// any item fails to convert, so callers can tell "missing" from "unreadable".
        /// </summary>
        public List<T> GetList<T>(string key)
        {
            if (!data.ContainsKey(key))
            {
                return null;
            }
            // One bad item discards the whole list, not just that entry.
            try
            {
                JArray items = (JArray)data[key]; // Read the result containing a List<T>
                List<T> list = new List<T>();
                // Create a new list of typed objects from the JSON list retrieved
                foreach (JToken item in items)
                {
                    list.Add(item.ToObject<T>());
                }
                return list;
            }
            catch
            {
                return new List<T>();
            }
        }

        // Check if the dictionary of objects (returned value) contains the key 
        public bool HasKey(string key)
        {
            return data.ContainsKey(key);
        }
    }
}
