/*
 * The message box of the chat (ChatSenderView): its placeholder and colour, and the last picture number the
 * server gave (LastMessageId), used to name the next picture sent.
 */
using MobileApi.Comun.Models;
using MobileApi.Traducciones;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class ChatSenderViewBinding
    {
        public int LastMessageId { get; set; }

        public string PlaceHolder { get; set; }

        public Color NorleliaColor => ColorUtils.NorleliaColor;

        public ChatSenderViewBinding()
        {
            LastMessageId = -1;
            PlaceHolder = Translations.chat;
        }
    }
}
