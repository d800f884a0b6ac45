namespace Logic.Socials
{
    public class SocialAccount
    {
        public string Token { get; set; }

        public SocialServiceType Type { get; set; }

        public long ExpiredDate { get; set; }
    }
}
