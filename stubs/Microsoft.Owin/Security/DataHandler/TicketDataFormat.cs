// Stand-in for Katana's Microsoft.Owin.Security.DataHandler.TicketDataFormat (not served here):
// a ticket written to bytes, protected with the site's machine key, as URL-safe text.
using System;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Web.Security;

namespace Microsoft.Owin.Security.DataHandler
{
    public class TicketDataFormat
    {
        private const int FormatVersion = 1;
        private readonly string purpose;

        /// <summary>
        /// Takes a purpose string and calls MachineKey itself, unlike Katana's TicketDataFormat,
        /// which takes an IDataProtector and leaves the protecting to it.
        /// </summary>
        public TicketDataFormat(string purpose)
        {
            this.purpose = purpose;
        }

        public string Protect(AuthenticationTicket ticket)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                {
                    ClaimsIdentity identity = ticket.Identity;
                    writer.Write(FormatVersion);
                    writer.Write(identity.AuthenticationType ?? string.Empty);
                    writer.Write(identity.NameClaimType ?? string.Empty);
                    writer.Write(identity.RoleClaimType ?? string.Empty);
                    var claims = identity.Claims.ToList();
                    writer.Write(claims.Count);
                    foreach (Claim claim in claims)
                    {
                        writer.Write(claim.Type);
                        writer.Write(claim.Value);
                        writer.Write(claim.ValueType ?? string.Empty);
                        writer.Write(claim.Issuer ?? string.Empty);
                        writer.Write(claim.OriginalIssuer ?? string.Empty);
                    }

                    writer.Write(ticket.Properties.Dictionary.Count);
                    foreach (var pair in ticket.Properties.Dictionary)
                    {
                        writer.Write(pair.Key);
                        writer.Write(pair.Value ?? string.Empty);
                    }
                }

                byte[] protectedBytes = MachineKey.Protect(stream.ToArray(), "Microsoft.Owin.Security", this.purpose);
                return Convert.ToBase64String(protectedBytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        /// <summary>The ticket, or null when the text was not protected by this site for this purpose.</summary>
        public AuthenticationTicket Unprotect(string protectedText)
        {
            try
            {
                string base64 = protectedText.Replace('-', '+').Replace('_', '/');
                base64 = base64.PadRight(base64.Length + ((4 - (base64.Length % 4)) % 4), '=');
                byte[] data = MachineKey.Unprotect(Convert.FromBase64String(base64), "Microsoft.Owin.Security", this.purpose);
                if (data == null)
                {
                    return null;
                }

                using (var reader = new BinaryReader(new MemoryStream(data)))
                {
                    if (reader.ReadInt32() != FormatVersion)
                    {
                        return null;
                    }

                    var identity = new ClaimsIdentity(NullIfEmpty(reader.ReadString()), NullIfEmpty(reader.ReadString()), NullIfEmpty(reader.ReadString()));
                    int claimCount = reader.ReadInt32();
                    for (int i = 0; i < claimCount; i++)
                    {
                        identity.AddClaim(new Claim(reader.ReadString(), reader.ReadString(), NullIfEmpty(reader.ReadString()), NullIfEmpty(reader.ReadString()), NullIfEmpty(reader.ReadString())));
                    }

                    var properties = new AuthenticationProperties();
                    int propertyCount = reader.ReadInt32();
                    for (int i = 0; i < propertyCount; i++)
                    {
                        properties.Dictionary[reader.ReadString()] = reader.ReadString();
                    }

                    return new AuthenticationTicket(identity, properties);
                }
            }
            catch (Exception)
            {
                // Text that is not a ticket of this site (bad encoding, tampered, another key or
                // purpose) reads as no ticket; Mono's MachineKey may throw any exception for it.
                return null;
            }
        }

        private static string NullIfEmpty(string value) => value.Length == 0 ? null : value;
    }
}
