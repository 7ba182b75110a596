/*
 * Maps the health survey JSON into questions, each holding its own answer options. Each answer
 * also has background and font colors that are not read from JSON; their setters go through
 * SetProperty of NotificableObject.
 */
using IntranetAlvatec.Classes;
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms;

namespace IntranetAlvatec.Models.Api
{
    /// <summary>
    /// Health survey response: questions, each with its own answer options.
    /// </summary>
    public class GetSurveyCovidApiModel
    {
        [JsonProperty("questions")]
        public List<Question> Questions { get; set; }
    }

    public class Question
    {
        /// <summary>
        /// Parsed as an int, so a non-numeric question_id fails deserialization of the whole
        /// survey.
        /// </summary>
        [JsonProperty("question_id")]
        public int QuestionId { get; set; }

        [JsonProperty("question_title")]
        public string QuestionTitle { get; set; }

        [JsonProperty("question_description")]
        public string QuestionDescription { get; set; }

        [JsonProperty("question_image")]
        public string QuestionImage { get; set; }

        [JsonProperty("answers")]
        public List<Answer> Answers { get; set; }
    }

    public partial class Answer : NotificableObject
    {
        /// <summary>
        /// Not mapped from JSON, so both colors stay default(Color) until code assigns them.
        /// </summary>
        private Color _bgColor;
        private Color _fontColor;

        [JsonProperty("answer_id")]
        public int AnswerId { get; set; }

        [JsonProperty("answer_text")]
        public string AnswerText { get; set; }

        public Color BgColor
        {
            get => _bgColor;
            set => SetProperty(ref _bgColor, value);
        }

        public Color FontColor
        {
            get => _fontColor;
            set => SetProperty(ref _fontColor, value);
        }
    }
}
