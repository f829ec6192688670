/*
 * A PDF shown page by page (PdfEmbedView): the page pictures, the file itself (to save or open it), the page shown
 * now, and the read-and-accept state of a driver document (ReadAndAcceptedVisible).
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace MobileApi.Comun.BindingModels
{
    public class PdfEmbedViewBinding : INotifyPropertyChanged
    {
        int _ActualPage { get; set; }

        public string PdfName { get; set; }

        public string PdfNameWithoutFormat => Path.GetFileNameWithoutExtension(PdfName);

        public List<PdfPageItem> PdfPages { get; set; }

        public byte[] PdfFile { get; set; }

        public OfflineDocumentsType PdfType { get; set; }

        public int DriverDocummentId { get; set; }

        public FileReadedStatus ReadAndAcceptedVisible { get; set; }

        public bool IsClandestine { get; set; }

        public bool TotalPagesCanScroll => PdfPages.Count > 1;

        public CustomButtonWithPictureBinding Save { get; set; }

        public string ConfirmText { get; set; }

        public int ActualPage
        {
            get => _ActualPage;
            set
            {
                if (_ActualPage != value)
                {
                    _ActualPage = value;
                    OnPropertyChanged(nameof(ActualPage));
                    OnPropertyChanged(nameof(ActualPageString));
                }
            }
        }

        public string ActualPageString => $"{ActualPage + 1}/{PdfPages.Count}";

        public PdfEmbedViewBinding(string pdfName, List<byte[]> pdfPages, byte[] pdfFile, OfflineDocumentsType pdfType, int driverDocummentId, FileReadedStatus readAndAcceptedVisible, bool isClandestine)
        {
            PdfName = pdfName;
            PdfPages = pdfPages.Select((page, index) => new PdfPageItem(index, page)).ToList();
            PdfFile = pdfFile;
            PdfType = pdfType;
            DriverDocummentId = driverDocummentId;
            ReadAndAcceptedVisible = readAndAcceptedVisible;
            IsClandestine = isClandestine;
            Save = new CustomButtonWithPictureBinding(Translations.save, LocalResources.save);
            ConfirmText = Translations.read_and_acepted;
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
