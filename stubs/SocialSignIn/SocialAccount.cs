/*
 * A user of a social network as the sign-in stand-in holds it: id, name and friends.
 */
using System.Collections.Generic;

namespace SocialSignIn
{
    public class SocialAccount
    {
        public SocialAccount(string id, string name)
        {
            Id = id;
            Name = name;
            Friends = new List<SocialAccount>();
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public List<SocialAccount> Friends { get; private set; }
    }
}
