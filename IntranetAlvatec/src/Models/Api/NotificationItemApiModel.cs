/*
 * A server notification: JSON-mapped date, text, HTML, image, URL, button labels and offer and
 * event ids. Beside these are display-state properties without JSON names, such as OptionButtons,
 * Status and the visibility flags. ButtonInfo pairs an option with its notification id and
 * colours.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace IntranetAlvatec.Models.Api
{
    public class NotificationItemApiModel
    {
        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("selectedButton")]
        public string SelectedButton { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("html")]
        public string Html { get; set; }

        /// <summary>
        /// The JSON key "urlImg" fills the property named Image.
        /// </summary>
        [JsonProperty("urlImg")]
        public string Image { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// Raw button labels as sent by the server. OptionButtons holds the styled ButtonInfo
        /// entries used for display.
        /// </summary>
        [JsonProperty("buttons")]
        public ObservableCollection<string> Buttons { get; set; }

        [JsonProperty("idOffer")]
        public string IdOffer { get; set; }
        [JsonProperty("event")]
        public string Event { get; set; }
        /// <summary>
        /// These properties have no JsonProperty attribute, yet Json.NET still matches and writes
        /// them by their own names.
        /// </summary>
        public ObservableCollection<ButtonInfo> OptionButtons { get; set; }
        public NotificationStatus Status { get; set; }
        public string TextButton { get; set; }
        public bool VisibleButton { get; set; }
        public bool ImageVisible { get; set; }
        public bool MultipleButtons { get; set; }
        public bool ResponseVisible { get; set; }
        public bool AnsweredButtonVisible { get; set; }
    }

    public class ButtonInfo
    {
        public string Option { get; set; }
        public string NotificationId { get; set; }
        /// <summary>
        /// Xamarin.Forms Color values, so this type depends on the UI library.
        /// </summary>
        public Color Background { get; set; }
        public Color FontColor { get; set; }
    }
}
