/*
 * Fetches read and pending notifications from the API and prepares each item for display by
 * setting its status, visibility flags and option buttons, and also marks notifications as read.
 * Each public method checks for internet access first. When offline, it shows a localized alert
 * and returns an empty result. On an exception, it logs and returns null for the lists or an empty
 * string for the mark call.
 */
using IntranetAlvatec.Classes;
using static IntranetAlvatec.Classes.Api;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Services
{
    public class NotificationsService : BaseHttpDataService, INotificationsService
    {
        /// <summary>
        /// Looks up localized strings by key, here the connection error and the access-button
        /// caption.
        /// </summary>
        private TranslateExtension _translateExtension;
        public NotificationsService()
        {
            _translateExtension = new TranslateExtension();

        }

        /// <summary>
        /// Callers get the decorated list, an empty list when offline, or null after a logged
        /// failure.
        /// </summary>
        public async Task<IEnumerable<NotificationItemApiModel>> GetNotificacionesLeidas()
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    return await NotificationItemRequest();
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
                    return new List<NotificationItemApiModel>();
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Requests the read notifications and decorates every item in place; a null or empty
        /// response is returned as it came.
        /// </summary>
        private async Task<List<NotificationItemApiModel>> NotificationItemRequest()
        {
            var response = await SendRequestAsync<List<NotificationItemApiModel>>(new Uri(Notifications.GetReadNotifications), HttpMethod.Get, null);
            if (response != null && response.Any())
            {
                foreach (var notification in response)
                {
                    // Every item from this endpoint is set to the read status, whatever the API
                    // sent.
                    notification.Status = NotificationStatus.Leida;
                    // A notification without answer buttons that carries a URL or HTML body gets
                    // one access button with the translated caption; one with neither shows no
                    // button.
                    if (notification.Buttons == null)
                    {
                        if (!string.IsNullOrEmpty(notification.Url) || !string.IsNullOrEmpty(notification.Html))
                        {
                            notification.VisibleButton = true;
                            notification.TextButton = _translateExtension.GetTranslation("notification_access");
                        }
                    }

                    if (!string.IsNullOrEmpty(notification.Image))
                    {
                        notification.ImageVisible = true;
                    }

                    // A stored SelectedButton means the notification was already answered, so the
                    // answer is shown.
                    if (!string.IsNullOrEmpty(notification.SelectedButton))
                    {
                        notification.ResponseVisible = true;
                    }

                    UpdateNotification(notification);
                }
            }
            return response;
        }

        /// <summary>
        /// Turns Buttons into OptionButtons and leaves the item untouched when Buttons is null or
        /// empty. The option equal to SelectedButton is drawn black with white text and the rest
        /// white with black text; for example, buttons [Yes, No] with SelectedButton Yes give a
        /// black Yes and a white No.
        /// </summary>
        private void UpdateNotification(NotificationItemApiModel notification)
        {
            if (notification.Buttons != null && notification.Buttons.Any())
            {
                notification.MultipleButtons = true;
                // A new collection is assigned on each call, so options from an earlier call are
                // not appended twice.
                notification.OptionButtons = new ObservableCollection<ButtonInfo>();
                if (!string.IsNullOrEmpty(notification.SelectedButton))
                {
                    notification.AnsweredButtonVisible = true;
                }
                foreach (var button in notification.Buttons)
                {
                    if (button.Equals(notification.SelectedButton))
                    {
                        notification.OptionButtons.Add(new ButtonInfo() { Option = button, NotificationId = notification.Id, Background = Color.Black, FontColor = Color.White });
                    }
                    else
                    {
                        notification.OptionButtons.Add(new ButtonInfo() { Option = button, NotificationId = notification.Id, Background = Color.White, FontColor = Color.Black });

                    }
                }
            }
        }

        /// <summary>
        /// Uses the same offline and failure handling as GetNotificacionesLeidas, applied to the
        /// pending list.
        /// </summary>
        public async Task<List<NotificationItemApiModel>> GetNotificacionesPendientes()
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    return await RequestNotificacionesPendientes();
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
                    return new List<NotificationItemApiModel>();
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Decorates pending notifications like the read list, but without answer display or
        /// highlighting. It catches its own exceptions, so a failed request returns null from here
        /// and the caller's catch does not run.
        /// </summary>
        private async Task<List<NotificationItemApiModel>> RequestNotificacionesPendientes()
        {
            try
            {
                var response = await SendRequestAsync<List<NotificationItemApiModel>>(new Uri(Notifications.GetPendingNotifications), HttpMethod.Get, null);

                if (response != null && response.Any())
                {
                    foreach (var notification in response)
                    {
                        notification.Status = NotificationStatus.Pendiente;
                        if (!string.IsNullOrEmpty(notification.Image))
                        {
                            notification.ImageVisible = true;
                        }

                        if (notification.Buttons == null)
                        {
                            if (!string.IsNullOrEmpty(notification.Url) || !string.IsNullOrEmpty(notification.Html))
                            {
                                notification.VisibleButton = true;
                                notification.TextButton = _translateExtension.GetTranslation("notification_access");
                            }
                        }

                        // Buttons is tested again because the access-button branch above only runs
                        // when it is null.
                        if (notification.Buttons != null && notification.Buttons.Any())
                        {
                            UpdateNotificationButtons(notification);
                        }
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// All options get the unselected white style because a pending notification has no chosen
        /// answer.
        /// </summary>
        private void UpdateNotificationButtons(NotificationItemApiModel notification)
        {
            notification.MultipleButtons = true;
            notification.OptionButtons = new ObservableCollection<ButtonInfo>();
            foreach (var button in notification.Buttons)
            {
                notification.OptionButtons.Add(new ButtonInfo() { Option = button, NotificationId = notification.Id, Background = Color.White, FontColor = Color.Black });
            }
        }

        /// <summary>
        /// Sends the model to the mark-as-read endpoint with GET and form-urlencoded content and
        /// returns the server's string reply. Both offline and failure return an empty string, so
        /// the value alone does not tell them apart.
        /// </summary>
        public async Task<string> MarcarNotificacionLeida(GetMarkNotificationReadApiModel model)
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    return await SendRequestAsync<string>(new Uri(Notifications.MarkReadedNotification), HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return string.Empty;
            }
        }
    }
}
