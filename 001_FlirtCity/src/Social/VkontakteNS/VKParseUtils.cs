/*
 * Gives every VK command one response handler. Errors with listed codes are dropped silently,
 * other errors and any exception thrown while parsing are logged, and a successful response goes
 * to the parser. The completion callback runs in every one of these cases, so a command always
 * finishes, and its result fields keep their defaults when parsing did not happen.
 */
using System;
using SimpleJSON;
using UnityEngine;

using VKError = UnityVKPluginNS.VKError;
using VKResponse = UnityVKPluginNS.VKResponse;

namespace Social.VkontakteNS
{
    public static class VKParseUtils
    {
        /// <summary>
        /// Errors with these codes end the request quietly, without any exception being logged.
        /// </summary>
        private static readonly int[] NOT_EXCEPTION_ERRORS = new int[] { -101, -102, 15/*access denied*/ };
        
        private static bool IsExceptionError(VKError error)
        {
            for (int i = 0; i < NOT_EXCEPTION_ERRORS.Length; i++)
            {
                if (error.errorCode == NOT_EXCEPTION_ERRORS[i])
                {
                    return false;
                }
            }
            
            return true;
        }
        
        public static void OnRequestComplete(VKResponse response, VKError error, string className, Action<JSONNode> throwableParsing, Action callComplete)
        {
            try 
            {
                if (error != null)
                {
                    if (IsExceptionError(error))
                    {
                        throw new Exception(error.ToString());
                    }                
                }
                else if (throwableParsing != null)
                {
                    throwableParsing(response.json);
                }
            }
            catch (Exception exception) 
            {
                Debug.LogException(exception);
            }
            finally
            {
                callComplete();
            }
        }
    }
}
