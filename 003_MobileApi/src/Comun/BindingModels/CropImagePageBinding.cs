using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using System;
using System.ComponentModel;

namespace MobileApi.Comun.BindingModels
{
    public class CropImagePageBinding : INotifyPropertyChanged
    {
        ImageCroppeType _Type { get; set; }
        int _Slider { get; set; }

        public ImageCroppeType Type
        {
            get => _Type;
            set
            {
                if (_Type != value)
                {
                    _Type = value;
                    OnPropertyChanged(nameof(Type));
                    OnPropertyChanged(nameof(CropImageVisible));
                    OnPropertyChanged(nameof(ShowImageVisible));
                    OnPropertyChanged(nameof(SliderVisible));
                }
            }
        }

        public int Slider
        {
            get => _Slider;
            set
            {
                if (_Slider != value)
                {
                    _Slider = value;
                    OnPropertyChanged(nameof(Slider));
                    OnPropertyChanged(nameof(SliderText));
                }
            }
        }

        public string SliderText => $"{Slider}º";

        public bool CropImageVisible => Type == ImageCroppeType.CropImage;

        public bool ShowImageVisible => Type == ImageCroppeType.ShowImage;

        public bool SliderVisible => Type == ImageCroppeType.CropImage;

        public CustomButtonBinding Cancel { get; set; }

        public CustomButtonBinding Save { get; set; }

        public CropImagePageBinding()
        {
            Type = ImageCroppeType.CropImage;
            Cancel = new CustomButtonBinding(Translations.cancel);
            Save = new CustomButtonBinding(Translations.save);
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
