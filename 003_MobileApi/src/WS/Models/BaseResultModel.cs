/*
 * Operation result whose constructor picks the outcome: no arguments means success, and any error
 * message means failure.
 */
using System;

namespace MobileApi.WS.Models
{
    public class BaseResultModel
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }

        public BaseResultModel()
        {
            Success      = true;
        }
        public BaseResultModel(string errorMessage)
        {
            Success      = false;
            ErrorMessage = errorMessage;
        }
        /// <summary>
        /// Interpolating the exception uses its ToString, so the message becomes e.g. "Load failed:
        /// System.Exception: ..." including the stack trace.
        /// </summary>
        public BaseResultModel(string errorMessage, Exception ex)
        {
            Success      = false;
            ErrorMessage = $"{errorMessage}: {ex}";
        }
    }
}
