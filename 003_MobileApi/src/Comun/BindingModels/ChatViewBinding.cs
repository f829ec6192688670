/*
 * The chat list (ChatView): the messages in date order, loaded by pages of the history (older pages go on top),
 * the driver's sent messages waiting for their server copy (HasMessagesToReplace) and the text shown when there
 * is nothing to show.
 */
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.Chat.HubModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace MobileApi.Comun.BindingModels
{
    public class ChatViewBinding : INotifyPropertyChanged
    {
        string _NoMesssagesText { get; set; }

        public ObservableCollection<ChatMessageRepeaterModel> MessagesList { get; set; }

        public bool HasMoreMessagesToLoad { get; set; }

        public bool HasMessagesToReplace => MessagesList.Any(x => !x.IdValid);

        public bool HasMessagesToShow => MessagesList.Count > 0;

        public bool HasNoMessagesToShow => MessagesList.Count == 0;

        public string NoMesssagesText
        {
            get => _NoMesssagesText;
            set
            {
                if (_NoMesssagesText != value)
                {
                    _NoMesssagesText = value;
                    OnPropertyChanged(nameof(NoMesssagesText));
                }
            }
        }

        public ChatViewBinding()
        {
            MessagesList = new ObservableCollection<ChatMessageRepeaterModel>();
            MessagesList.CollectionChanged += (sender, e) =>
            {
                OnPropertyChanged(nameof(HasMessagesToShow));
                OnPropertyChanged(nameof(HasNoMessagesToShow));
            };
            HasMoreMessagesToLoad = false;
        }

        public void AddFirstLoad(List<ChatMessageModel> messages, bool hasMoreMessages)
        {
            HasMoreMessagesToLoad = hasMoreMessages;
            MessagesList.Clear();
            foreach (var message in messages.OrderBy(x => x.MessageDate))
            {
                MessagesList.Add(new ChatMessageRepeaterModel(message));
            }
        }

        public void AddMoreMessages(List<ChatMessageModel> messages)
        {
            int index = 0;
            foreach (var message in messages.OrderBy(x => x.MessageDate))
            {
                if (!MessagesList.Any(x => x.IdValid && x.ID == message.ID))
                {
                    MessagesList.Insert(index, new ChatMessageRepeaterModel(message));
                    index++;
                }
            }
        }

        public void AddMyMessages(ChatMessageFromMobileModel message)
        {
            MessagesList.Add(new ChatMessageRepeaterModel(message));
        }

        public void AddRecivedMessages(ChatMessageModel message)
        {
            if (!MessagesList.Any(x => x.IdValid && x.ID == message.ID))
            {
                MessagesList.Add(new ChatMessageRepeaterModel(message));
            }
        }

        public void MessagesAsReaded(long[] ids)
        {
            foreach (var message in MessagesList.Where(x => x.IdValid && ids.Contains(x.ID)))
            {
                message.IsReaded = true;
            }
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
