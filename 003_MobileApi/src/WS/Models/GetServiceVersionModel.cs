/*
 * Carries a service version string, null until assigned.
 */
using System;

namespace MobileApi.WS.Models
{
    public class GetServiceVersionModel
    {
        public string Version { get; set; }
    }
}
