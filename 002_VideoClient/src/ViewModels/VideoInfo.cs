/*
 * Pairs a string key with a DateTime, settable through the constructor or the properties. The
 * parameterless constructor leaves Key null and Value at DateTime.MinValue.
 */
using System;

namespace VideoClient.ViewModels
{
    public class VideoInfo
    {
        private string key;

        public VideoInfo()
        {
        }

        public VideoInfo(string key, DateTime value)
        {
            this.key = key;
            this.value_ = value;
        }

        public string Key { get => key; set => key = value; }

        private DateTime value_;

        public DateTime Value { get => value_; set => value_ = value; }
    }
}
