using System;
using System.ComponentModel;
using System.Drawing.Design;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.IdentityModel.User
{
    /// <summary>
    /// Who a client says it is to a server: anonymous, or a user name with its password.
    /// </summary>
    [Serializable]
    [Editor("BriviNex.BaseLib.Design.UserIdentityEditor, BriviNex.BaseLibVSDesign", typeof(UITypeEditor))]
    public class UserIdentity
    {
        /// <summary>
        /// The anonymous identity.
        /// </summary>
        public UserIdentity()
        {
        }

        public UserIdentity([NotNull] string userName, [NotNull] string password)
        {
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// The user name; null for the anonymous identity.
        /// </summary>
        [CanBeNull]
        public string UserName { get; }

        /// <summary>
        /// The password of the user; null for the anonymous identity.
        /// </summary>
        [CanBeNull]
        public string Password { get; }

        public override string ToString()
        {
            return UserName ?? "(anonymous)";
        }
    }
}
