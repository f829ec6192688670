using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class CustomCopiableLabelBinding
    {
        public string Text { get; set; }

        public Thickness FramePadding => CommonRepository.IsLowQuality() ? new Thickness(0) : new Thickness(1);

        public CustomCopiableLabelBinding(string text)
        {
            Text = text;
        }
    }
}
