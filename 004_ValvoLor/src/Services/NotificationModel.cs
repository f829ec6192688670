/*
 * Derives every notification detail from the single NotificationId. The id maps to a channel, and
 * the channel in turn picks the display name, the intent and the Is flags. For chat notifications
 * it also turns the chat message id into a six-digit Android-style notification number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvoLor.Services
{
    public class NotificationModel
    {
        public NotificationIds NotificationId { get; set; }
        /// <summary>
        /// Several ids can share a channel: both S3 report ids go to one channel, and the four
        /// location-detector ids go to another. Ids not listed fall to the tracking-service
        /// channel.
        /// </summary>
        public NotificationChannelsIds NotificationChannelId
        {
            get => NotificationId switch
            {
                NotificationIds.ReportS3SuccesNotification or NotificationIds.ReportS3FailNotification => NotificationChannelsIds.ReportS3Channel,
                NotificationIds.PendingFilesNotification => NotificationChannelsIds.PendingFilesChannel,
                NotificationIds.ChatNotification => NotificationChannelsIds.ChatChannel,
                NotificationIds.BatteryOptimizationNotification => NotificationChannelsIds.BatteryOptimizationChannel,
                NotificationIds.AppRestartedNotification => NotificationChannelsIds.AppRestartedChanel,
                NotificationIds.CountryChangedNotification => NotificationChannelsIds.CountryChangedChannel,
                NotificationIds.Fake1LocationsDetectedNotification or NotificationIds.Fake2LocationsDetectedNotification or NotificationIds.MockLocationsDetectedNotification or NotificationIds.FakeDateLocationsDetectedNotification => NotificationChannelsIds.FakeLocationChannel,
                _ => NotificationChannelsIds.TrackingServiceChannel,
            };
        }

        /// <summary>
        /// Text label for the channel.
        /// </summary>
        public string NotificationChannelString => NotificationChannelId switch
        {
            NotificationChannelsIds.BatteryOptimizationChannel => "Battery optimizations",
            NotificationChannelsIds.ChatChannel => "Chat",
            NotificationChannelsIds.PendingFilesChannel => "Pending Files",
            NotificationChannelsIds.ReportS3Channel => "S3 Report",
            NotificationChannelsIds.AppRestartedChanel => "App Restart",
            NotificationChannelsIds.CountryChangedChannel => "Country Changed",
            NotificationChannelsIds.FakeLocationChannel => "Positioning Errors Detector",
            _ => "BelteRia Location Service",
        };

        /// <summary>
        /// Channels without their own entry, such as the country-changed channel, map to the
        /// tracking-service intent.
        /// </summary>
        public NotificationIntentsIds NotificationIntent
        {
            get => NotificationChannelId switch
            {
                NotificationChannelsIds.BatteryOptimizationChannel => NotificationIntentsIds.BatteryOptimizationIntent,
                NotificationChannelsIds.ChatChannel => NotificationIntentsIds.ChatIntent,
                NotificationChannelsIds.PendingFilesChannel => NotificationIntentsIds.PendingFilesIntent,
                NotificationChannelsIds.ReportS3Channel => NotificationIntentsIds.S3ReportIntent,
                NotificationChannelsIds.AppRestartedChanel => NotificationIntentsIds.AppRestartIntent,
                NotificationChannelsIds.FakeLocationChannel => NotificationIntentsIds.FakeLocationIntent,
                _ => NotificationIntentsIds.TrackingServiceIntent,
            };
        }

        public bool IsChatNotification => NotificationChannelId == NotificationChannelsIds.ChatChannel;

        public bool IsCountryChangedNotification => NotificationChannelId == NotificationChannelsIds.CountryChangedChannel;

        public bool IsFakeLocationNotification => NotificationChannelId == NotificationChannelsIds.FakeLocationChannel;

        public string Tittle { get; set; }
        public string Description { get; set; }

        public long? ChatMessageId { get; set; }
        /// <summary>
        /// Null unless the channel is chat. Example: id 1234 gives digits [1,2,3,4], and two
        /// nonzero digits are appended from a Random seeded by the id's hash, so the same id
        /// repeats them. The list is reversed to [b,a,4,3,2,1] and read as the number "ba4321".
        /// </summary>
        public int? ChatNotificationId
        {
            get
            {
                int? result = null;
                if (IsChatNotification)
                {
                    try
                    {
                        // The digits are read from the decimal text. A null id throws on Value,
                        // and a negative id fails to parse its '-', so both cases go to the catch.
                        List<int> list = ChatMessageId.Value.ToString().Select(x => int.Parse(x.ToString())).ToList();
                        Random random = new Random(ChatMessageId.Value.GetHashCode());
                        if (list.Count < 6)
                        {
                            for (int i = list.Count; i < 6; i++)
                            {
                                string[] vs = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" };
                                int index = random.Next(0, vs.Length - 1);
                                list.Add(int.Parse(vs[index]));
                            }
                        }
                        int[] array = list.ToArray();
                        Array.Reverse(array);

                        // Replaces leading zeros after the reversal, so the six-digit result never
                        // starts with 0. Example: 12345670 reverses to [0,7,6,...] and the 0
                        // becomes a random nonzero digit.
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array[i] != 0) break;
                            string[] vs = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" };
                            int index = random.Next(0, vs.Length - 1);
                            array[i] = int.Parse(vs[index]);
                        }
                        // Ids longer than six digits keep only the first six digits of the
                        // reversed order.
                        string joined = string.Join("", array.Select(x => x.ToString())).Substring(0, 6).Trim();
                        result = int.Parse(joined);
                    }
                    catch (Exception)
                    {
                        // The fallback is unseeded, so it gives a six-digit number that changes on
                        // every read and has no link to the message id.
                        string value = "";
                        string[] vs = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" };
                        for (int i = 0; i < 6; i++)
                        {
                            int index = (new Random()).Next(0, vs.Length - 1);
                            value += vs[index];
                        }
                        result = int.Parse(value);
                    }
                }
                return result;
            }
        }

        public NotificationModel(NotificationIds notificationId, string tittle, string description, long? chatMessageId)
        {
            NotificationId = notificationId;
            Tittle = tittle;
            Description = description;
            ChatMessageId = chatMessageId;
        }

        /// <summary>
        /// Used for notifications with no chat message, which leaves ChatMessageId null.
        /// </summary>
        public NotificationModel(NotificationIds notificationId, string tittle, string description) : this(notificationId, tittle, description, null)
        { }
    }
}
