using MobileApi.Comun.Enums;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS.Models;
using System;

namespace MobileApi.Comun.BindingModels
{
    public class ClandestinosCheckPageBinding
    {
        public CustomHeaderBinding ClandestinesHeader { get; set; }

        public ClandestineCheckViewBinding ClandestineViewBinding { get; set; }

        /// <summary>
        /// A new check, made where the device is now with the assigned driver, vehicle and trailer.
        /// </summary>
        public ClandestinosCheckPageBinding(string location, LogedAccountClass account)
        {
            ClandestinesHeader = new CustomHeaderBinding(Translations.clandestinos, LocalResources.clandestinos);
            var now = DateTime.Now;
            ClandestineViewBinding = new ClandestineCheckViewBinding(new ClandestinesCheckModel
            {
                Numcli = account.Numcli,
                IdDriver = account.AsignedDriver.ID,
                IdVehicle = account.AsignedVehicle.ID,
                VehicleLabel = account.AsignedVehicle.Label,
                IdTrailer = account.AsignedTrailer != null ? account.AsignedTrailer.ID : -1,
                TrailerLabel = account.AsignedTrailer?.Label,
                PlaceOfControl = location,
                PlaceOfLoad = location,
                Date = now,
                CreationDate = now
            }, account);
        }

        /// <summary>
        /// A check of the list, opened to be seen or changed.
        /// </summary>
        public ClandestinosCheckPageBinding(ClandestineCheckViewBinding binding)
        {
            ClandestinesHeader = new CustomHeaderBinding(Translations.clandestinos, LocalResources.clandestinos);
            ClandestineViewBinding = binding;
        }
    }
}
