/*
 * Serializable signing options: an automatic-signing flag, off by default, plus two provisioning
 * profile strings.
 */
using System;

namespace Agens.Stickers
{
    [Serializable]
    public class SigningSettings
    {
        public bool AutomaticSigning = false;
        public string ProvisioningProfile;
        public string ProvisioningProfileSpecifier;
    }
}
