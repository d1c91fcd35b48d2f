using System;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Utilities.Collections;

namespace Org.BouncyCastle.X509
{
    /// <summary>
    /// GetExtensionValue returns null when the extension is absent, so check the result before use.
    /// The string overload is marked obsolete; the DerObjectIdentifier overload avoids passing the
    /// OID as text.
    /// </summary>
    public interface IX509Extension
    {
        /// <summary>Get the critical extension OIDs for this X.509 extension.</summary>
        /// <returns>A <c>ISet</c> containing DerObjectIdentifier instances.</returns>
        ISet GetCriticalExtensionOids();

        /// <summary>Get the non-critical extension OIDs for this X.509 extension.</summary>
        /// <returns>A <c>ISet</c> containing DerObjectIdentifier instances.</returns>
        ISet GetNonCriticalExtensionOids();

        /// <summary>Get the value of a given extension.</summary>
        /// <param name="oid">The object identifier of interest.</param>
        /// <returns>An <c>Asn1OctetString</c> or null if not present.</returns>
        [Obsolete("Use version taking a DerObjectIdentifier instead")]
        Asn1OctetString GetExtensionValue(string oid);

        /// <summary>Get the value of a given extension.</summary>
        /// <param name="oid">The object identifier of interest.</param>
        /// <returns>An <c>Asn1OctetString</c> or null if not present.</returns>
        Asn1OctetString GetExtensionValue(DerObjectIdentifier oid);
    }
}
