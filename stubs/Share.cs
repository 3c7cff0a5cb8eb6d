// Stand-in for Plugin.Share: the phone's share sheet; here the message is written to standard output.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Url { get; set; }
    }
}

namespace Plugin.Share
{
    public class ShareImplementation
    {
        public Task<bool> Share(ShareMessage message)
        {
            Console.WriteLine("share: " + message.Url);
            return Task.FromResult(true);
        }
    }

    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }
}
