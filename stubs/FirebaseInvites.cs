// Stand-in for Firebase Invites (an outside service): the invite it would send is printed.
using System;
using System.Threading.Tasks;

namespace Firebase.Invites
{
    public class Invite
    {
        public string TitleText { get; set; }
        public string MessageText { get; set; }
        public string CallToActionText { get; set; }
        public Uri DeepLinkUrl { get; set; }
    }

    public static class FirebaseInvites
    {
        public static Task SendInviteAsync(Invite invite)
        {
            Console.WriteLine("invite " + invite.TitleText + " | " + invite.MessageText + " | " + invite.CallToActionText + " | " + invite.DeepLinkUrl);
            return Task.CompletedTask;
        }
    }
}
