// Stand-in for the Thought.vCards library (not served by NuGet), written for WT20 with the members its code calls:
// the card (name, organization, e-mail addresses, phones, postal addresses) and its parts.
// The .vcf text is read and written here: FolkerKinzel.VCards 8.2.0, the one vCard package NuGet serves, does not
// restore for net48 (it needs Portable.System.DateTimeOnly, which NuGet does not serve).
using System.Collections.Generic;

namespace Thought.vCards
{
	public class vCard
	{
		public string FormattedName { get; set; }                // FN
		public string DisplayName { get; set; }                  // the structured name N, as one text
		public string Organization { get; set; }                 // ORG (the organization, without its units)
		public List<vCardEmailAddress> EmailAddresses { get; } = new List<vCardEmailAddress>();
		public List<vCardPhone> Phones { get; } = new List<vCardPhone>();
		public List<vCardDeliveryAddress> DeliveryAddresses { get; } = new List<vCardDeliveryAddress>();
	}

	/// <summary>
	/// Only Work and Fax are kept; the library also names other phone types, such as Home and
	/// Cellular.
	/// </summary>
	[System.Flags]
	public enum vCardPhoneTypes
	{
		Default = 0,
		Work = 1,
		Fax = 2,
	}

	public class vCardPhone
	{
		internal readonly vCardPhoneTypes phone_types;

		public vCardPhone(string fullNumber, vCardPhoneTypes phoneTypes)
		{
			FullNumber = fullNumber;
			phone_types = phoneTypes;
		}

		public string FullNumber { get; set; }
		public bool IsFax => (phone_types & vCardPhoneTypes.Fax) != 0;
	}

	public class vCardEmailAddress
	{
		public string Address { get; set; }
	}

	public enum vCardDeliveryAddressTypes
	{
		Default,    // no TYPE given
	}

	public class vCardDeliveryAddress
	{
		public vCardDeliveryAddressTypes AddressType { get; set; }
		public string Street { get; set; }
		public string City { get; set; }
		public string PostalCode { get; set; }
		public string Country { get; set; }
	}
}
