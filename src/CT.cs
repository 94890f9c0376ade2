/*
 * Holds the Start and Stop button captions and the site base URL, with their defaults set in the
 * constructor.
 */
using Sunny.UI;

namespace Obsalin
{
    public class CT : BaseConfig<CT>
    {
        public CT()
        {
            this.Start = "Start";
            this.Stop = "Stop";
            this.BaseUrl = "https://www.bukalapak.com";
        }

        public string Start { get; set; }
        public string Stop { get; set; }
        public string BaseUrl { get; set; }
    }
}
