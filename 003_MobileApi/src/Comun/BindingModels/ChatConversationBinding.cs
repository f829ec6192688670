/*
 * The chat conversation (ChatConversationView): the messages in date order, the loading / no-messages states and
 * the last picture number the server gave (LastMessageId, used to name the next picture). Messages the driver
 * writes are added at once and replaced by the server's copies on the next reload.
 */
using MobileApi.Traducciones;
using MobileApi.WS.Models.Chat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace MobileApi.Comun.BindingModels
{
    public class ChatConversationBinding : INotifyPropertyChanged
    {
        bool _Loading { get; set; }
        string _NoMessagesAvailable { get; set; }

        public ObservableCollection<ChatBubbleBinding> ChatMessages { get; set; }

        public int LastMessageId { get; set; }

        public bool LoadingVisible => _Loading;

        public bool LoadedVisible => !_Loading;

        public bool MessagesVisible => ChatMessages.Count > 0;

        public bool NoMessagesVisible => ChatMessages.Count == 0;

        public string NoMessagesAvailable
        {
            get => _NoMessagesAvailable;
            set
            {
                if (_NoMessagesAvailable != value)
                {
                    _NoMessagesAvailable = value;
                    OnPropertyChanged(nameof(NoMessagesAvailable));
                }
            }
        }

        public ChatConversationBinding()
        {
            ChatMessages = new ObservableCollection<ChatBubbleBinding>();
            LastMessageId = -1;
            _Loading = true;
            NoMessagesAvailable = Translations.no_messages;
        }

        public void FirstLoad(ChatHistoryModel history)
        {
            RealoadAndReplace(history);
            SetLoading(false);
        }

        public void NoMessagesError()
        {
            NoMessagesAvailable = Translations.no_internet_connection;
            SetLoading(false);
        }

        public void RealoadAndReplace(ChatHistoryModel history)
        {
            LastMessageId = history.LastPictureId;
            ChatMessages.Clear();
            foreach (var message in history.Messages.OrderBy(x => x.MessageDate))
            {
                ChatMessages.Add(new ChatBubbleBinding(message));
            }
            NoMessagesAvailable = Translations.no_messages;
            MessagesChanged();
        }

        public void AddMessage(string message)
        {
            ChatMessages.Add(new ChatBubbleBinding(message, null));
            MessagesChanged();
        }

        public void AddMessage(byte[] picture)
        {
            ChatMessages.Add(new ChatBubbleBinding(null, picture));
            MessagesChanged();
        }

        public void AddMessage(ChatMessageModel message)
        {
            if (!ChatMessages.Any(x => x.ID == message.ID))
            {
                ChatMessages.Add(new ChatBubbleBinding(message));
                MessagesChanged();
            }
        }

        public ChatBubbleBinding GetLastMessage()
        {
            return ChatMessages.LastOrDefault();
        }

        /// <summary>
        /// Mensajes de la oficina que el conductor aún no ha leído.
        /// </summary>
        public List<long> GetListToMarkAsReaded()
        {
            return ChatMessages.Where(x => x.Source == MessageSource.Web && !x.MsgReaded).Select(x => x.ID).ToList();
        }

        /// <summary>
        /// La oficina ha leído estos mensajes del conductor.
        /// </summary>
        public void MarkMassegaesAsReaded(long[] ids)
        {
            foreach (var message in ChatMessages.Where(x => ids.Contains(x.ID)))
            {
                message.MsgReaded = true;
            }
        }

        /// <summary>
        /// El conductor ha leído los mensajes de la oficina.
        /// </summary>
        public void WebUserMassegaesAsReaded()
        {
            foreach (var message in ChatMessages.Where(x => x.Source == MessageSource.Web))
            {
                message.MsgReaded = true;
            }
        }

        void SetLoading(bool loading)
        {
            _Loading = loading;
            OnPropertyChanged(nameof(LoadingVisible));
            OnPropertyChanged(nameof(LoadedVisible));
        }

        void MessagesChanged()
        {
            OnPropertyChanged(nameof(MessagesVisible));
            OnPropertyChanged(nameof(NoMessagesVisible));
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
