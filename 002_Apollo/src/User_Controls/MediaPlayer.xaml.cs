/*
 * Window that plays one media source, refreshes its title every second with position and duration,
 * and toggles between play and pause on a click or when the media ends. Every constructor chains
 * to the title-only one, which starts the timer and calls Play. The other constructors then assign
 * Player.Source, either directly or from an IVideoUriCreator. VimeoUriCreator is one such creator:
 * it takes a video id from a page address, downloads the player config JSON and returns the
 * address of one progressive stream.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for MediaPlayer.xaml
    /// </summary>
    public partial class MediaPlayer : Window
    {
        /// <summary>
        ///     The is playing
        /// </summary>
        private bool _isPlaying;
        /// <summary>
        /// These fields are per instance, so each open player window keeps its own play state and
        /// title.
        /// </summary>
        private string _title;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MediaPlayer" /> class.
        /// </summary>
        /// <param name="title">The title.</param>
        public MediaPlayer(string title)
        {
            InitializeComponent();

            _title = title;
            var dispatcherTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

            dispatcherTimer.Tick += Timer_Tick;
            dispatcherTimer.Start();
            // The flag starts true to match the Play call below, so the first PlayerAction pauses.
            _isPlaying = true;
            // When the media ends it is rewound to zero, and PlayerAction flips _isPlaying from
            // true to false, so playback stops, paused at the start, instead of looping.
            Player.MediaEnded += (sender, args) =>
            {
                Player.Position = new TimeSpan(0, 0, 0);
                PlayerAction();
            };

            Player.Play();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (Player.Source == null)
            {
                return;
            }

            // The title changes only once the duration is known, reading for example "01:05 /
            // 03:20" followed by the stored title.
            if (Player.NaturalDuration.HasTimeSpan)
                Title =
                    $"{Player.Position:mm\\:ss} / {Player.NaturalDuration.TimeSpan:mm\\:ss} {_title}";
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MediaPlayer" /> class.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="title">The title.</param>
        public MediaPlayer(string url, string title) : this(title)
        {
            Player.Source = new Uri(url);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MediaPlayer" /> class.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="title">The title.</param>
        public MediaPlayer(Uri uri, string title) : this(title)
        {
            Player.Source = uri;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MediaPlayer" /> class.
        /// </summary>
        /// <param name="videoUriCreator">The video URI creator.</param>
        /// <param name="title">The title.</param>
        public MediaPlayer(IVideoUriCreator videoUriCreator, string title) : this(title)
        {
            // Dispatcher.Invoke runs GetVideoUri on the application's dispatcher thread and waits
            // for it, so the network lookup completes before the constructor returns.
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    Player.Source = videoUriCreator.GetVideoUri();
                }
            );
        }

        private void PlayPause_MouseDown(object sender, MouseButtonEventArgs e)
        {
            PlayerAction();
        }

        private void PlayerAction()
        {
            // The flag is toggled first, so the branch taken describes the new state and the glyph
            // is set to match it.
            _isPlaying = !_isPlaying;

            if (_isPlaying)
            {
                Player.Play();
                PlayPause.Text = "\uF41A";
            }
            else
            {
                Player.Pause();
                PlayPause.Text = "\uF437";
            }
        }
    }

    public class VimeoUriCreator : IVideoUriCreator
    {
        private readonly string _configUrl;
        private readonly System.Net.Http.HttpClient _client;

        public VimeoUriCreator(string url)
        {
            // The video id is taken as the last path segment, after removing any query string,
            // fragment and trailing slash.
            var videoId = url
                          .Split(new[] { '?', '#' })[0]
                          .TrimEnd('/')
                          .Split(new[] { '/' })
                          .Last();
            // For an address ending in 12345/?t=10, the id is 12345, which is the only variable
            // part of the config address.
            _configUrl = "https://player.vimeo.com/video/" + videoId + "/config";
            _client = new System.Net.Http.HttpClient();
        }

        public Uri GetVideoUri()
        {
            // These ServicePointManager settings apply to the whole process, not just this client,
            // and are set before the request is sent.
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.DefaultConnectionLimit = 9999;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                              | System.Net.SecurityProtocolType.Tls11
                                                              | System.Net.SecurityProtocolType.Tls12;

            // Result blocks until the download finishes; a failed request surfaces there as an
            // AggregateException.
            var result = _client.GetStringAsync(_configUrl);
            var objectResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(result.Result);
            var originalURL = bestQualityUriString(objectResponse);
            // Null or empty means no progressive stream address was found.
            if (String.IsNullOrEmpty(originalURL))
            {
                return null;
            }
            return new Uri(originalURL);
        }

        private String bestQualityUriString(Response objectResponse)
        {
            var request = objectResponse.request;
            var urlArray = request.files.progressive;
            String originalURL = null;
            const string expectedQuality = "720p";
            // The first entry whose quality is exactly "720p" (case-sensitive) wins. Without one,
            // the loop ends holding the last entry's URL, and an empty list leaves null.
            foreach (var t in urlArray)
            {
                if (String.Compare(t.quality, expectedQuality) == 0)
                {
                    originalURL = t.url;
                    break;
                }

                originalURL = t.url;
            }

            // Plain http addresses are rewritten to https; a null URL stays null.
            return originalURL?.Replace("http://", "https://");
        }

        /// <summary>
        /// These classes mirror only the path of the config JSON that is read: request, then files,
        /// then progressive.
        /// </summary>
        public class Response
        {
            public Request request { get; set; }
        }

        public class Request
        {
            public Files files { get; set; }
        }

        public class Files
        {
            public Progressive[] progressive { get; set; }
        }

        public class Progressive
        {
            public int profile { get; set; }
            public int width { get; set; }
            public String mime { get; set; }
            public int fps { get; set; }
            public String url { get; set; }
            public String cdn { get; set; }
            public String quality { get; set; }
            public String id { get; set; }
            public String origin { get; set; }
            public int height { get; set; }
        }

        ~VimeoUriCreator()
        {
            // The finalizer is the only place the HttpClient is disposed.
            _client?.Dispose();
        }
    }
}
