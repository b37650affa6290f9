/*
 * Adds plain public string fields for names, email, gender and birthday to the GlobalUser it
 * extends.
 */
using Facebook.Unity;
using Bellaria.Facebook;
using UnityEngine;

namespace Bellaria.Facebook
{
    public class User : GlobalUser
    {
        public string FirstName;
        public string LastName;
        public string Email;
        public string Gender;
        /// <summary>
        /// Kept as raw text; nothing here parses it into a date.
        /// </summary>
        public string Birthday;
        public User()
        {
        }
    }
}
