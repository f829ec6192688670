/*
 * State of the page that sends pictures and a comment for a cargo or trip incidence, or the signed
 * transport documents of a cargo. Replacing ImagesList raises the notifications of the list and of
 * the "no images" label.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class FleetUploaderBinding : INotifyPropertyChanged
    {
        List<FleetImage> _ImagesList { get; set; }
        bool _LoadingImage { get; set; }

        public int Id { get; set; }
        public int CustomerId { get; set; }
        public IncidencePageType Type { get; set; }
        public bool IsIncidence => Type != IncidencePageType.TransportDocs;

        public CustomHeaderBinding PageHeader { get; set; }
        public string SourceHeader { get; set; }
        public CustomButtonBinding LocalDisc { get; set; }
        public CustomButtonBinding Camera { get; set; }
        public string NoImage { get; set; }
        public string Comment { get; set; }
        public CustomButtonBinding Button { get; set; }

        public Thickness Padding => CommonRepository.IsLowQuality() ? new Thickness(0) : new Thickness(1);

        public List<FleetImage> ImagesList
        {
            get => _ImagesList;
            set
            {
                _ImagesList = value;
                OnPropertyChanged(nameof(ImagesList));
                OnPropertyChanged(nameof(ListHasData));
                OnPropertyChanged(nameof(NoImagesVisible));
            }
        }

        public bool ListHasData => ImagesList != null && ImagesList.Count > 0;

        public bool NoImagesVisible => !ListHasData && !LoadingImage;

        public bool LoadingImage
        {
            get => _LoadingImage;
            set
            {
                if (_LoadingImage != value)
                {
                    _LoadingImage = value;
                    OnPropertyChanged(nameof(LoadingImage));
                    OnPropertyChanged(nameof(NoImagesVisible));
                }
            }
        }

        public FleetUploaderBinding(int id, int customerId, IncidencePageType type)
        {
            Id = id;
            CustomerId = customerId;
            Type = type;
            ImagesList = new List<FleetImage>();

            string header = type == IncidencePageType.CargoIncidence ? Translations.nueva_incidencia_carga
                : type == IncidencePageType.TripIncidence ? Translations.nueva_incidencia_viaje
                : Translations.add_transport_docs;
            PageHeader = new CustomHeaderBinding($"{header} {customerId}", IsIncidence ? LocalResources.add_incidence : LocalResources.add_doc);
            SourceHeader = Translations.select_source;
            LocalDisc = new CustomButtonBinding(Translations.storage);
            Camera = new CustomButtonBinding(Translations.camera);
            NoImage = Translations.no_files_selected;
            Comment = IsIncidence ? Translations.incidence_description : Translations.comment;
            Button = new CustomButtonBinding(Translations.btn_upload);
        }

        #region INotify

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
