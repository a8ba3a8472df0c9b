/*
 * Checks and stores feature license keys tied to this PC's network adapter address, in a form
 * XmlSerializer can read and write. Construction reads the MAC of the first IP-enabled adapter and
 * fills in missing hardware info and a default key list. ValidateOptionKey finds the stored keys
 * for a feature and passes each one to ValidCombo. ValidCombo rebuilds a SHA-1 digest from the
 * feature name, key MAC, SoftKey1, expiry date and a string held in the class, then checks the
 * stored MAC and the expiry date. AddOrUpdateSoftwareKey accepts a new key only if ValidCombo
 * rates it OK for this PC, and reports the change through KeyAddedOrUpdated.
 */
using System;
using System.Management;
using System.Xml.Serialization;
using System.Security.Cryptography; //For SHA1Managed

namespace FileManager
{
	/// <summary>
	/// Summary description for SoftwareOptions.
	/// </summary>
	
	[Serializable()]
	public class SoftwareOptions 
	{
		[XmlElementAttribute()]	public PCInfo HardwareInformation;
		/// <summary>
		/// Several entries may share an ID; ValidateOptionKey tries each of them until one is fully
		/// OK.
		/// </summary>
		[XmlElementAttribute()] public SoftwareOption[] SoftwareKey;

		/// <summary>
		/// Appended last to every hash input in ValidCombo, so changing it makes every stored
		/// SoftKey2 fail to match.
		/// </summary>
		private string GHParam5 = "LICENSE_KEY_SALT_PLACEHOLDER";
		/// <summary>
		/// Cached MAC of this PC without colons; while it is empty, ValidateOptionKey retries the
		/// lookup.
		/// </summary>
		private string PCMACAddr = "";

		public bool KeyAddedOrUpdated
		{
			get {return _KeyAddedOrUpdated;}
		}
		/// <summary>
		/// Set by AddOrUpdateSoftwareKey when a key is added or replaced; nothing in this class
		/// clears it.
		/// </summary>
		private bool _KeyAddedOrUpdated = false;

		public SoftwareOptions()
		{
			bool retValue = false;
			// The MAC is read first so that the default hardware info and key entry created below
			// carry this PC's address.
			PCMACAddr = GetMACAddress();
			retValue = CheckHardwareInfo(true);
			if ( !CheckSoftwareKeys(true) )
				retValue = false;
		}

		/// <summary>
		/// Returns true only when both hardware info and the key list already existed; with
		/// autoCreate the missing parts are filled in, but the call still returns false.
		/// </summary>
		public bool CheckMACAddrAndKeys(bool autoCreate)
		{
			bool retValue = false;
			retValue = CheckHardwareInfo(autoCreate);
			if ( !CheckSoftwareKeys(autoCreate) )
				retValue = false;
			return retValue;
		}


		/// <summary>
		/// Scans every key whose ID matches, and the first one ValidCombo rates OK wins and returns
		/// true. Otherwise result keeps the most specific failure: OKKeyOnly from a good hash,
		/// replaced at the end by any expiry status other than OK. Example: hash and MAC match but
		/// the date has passed, giving OKKeyOnly plus Expired, so result ends as Expired and the
		/// method returns false. macADDR is always returned empty.
		/// </summary>
		public bool ValidateOptionKey(FeatureID keyID, out string macADDR, 
			out KeyResult result)
		{
			//See FeatureID.cs for these lists
			int fKeyID = (int)keyID;
			bool retValue = false;
			result = KeyResult.NoValidKey;
			KeyResult kres = KeyResult.NoValidKey;

			macADDR = "";

			// Feature 0 is accepted at once, without looking at any stored key.
			if (fKeyID == 0)
			{
				result = KeyResult.OK;
				return true;
			}

			if ( PCMACAddr == "" )
				PCMACAddr = GetMACAddress();

			if (PCMACAddr == "")
			{
				result = KeyResult.NoValidMAC;
				return false;
			}

			// With autoCreate false nothing is created here, so missing hardware info fails with
			// result still NoValidKey.
			if (!CheckHardwareInfo(false))
				return false;

			if ( SoftwareKey == null || SoftwareKey.Length == 0)
				return false;

			for(int i=0; i<SoftwareKey.Length; i++)
			{
				if (SoftwareKey[i].ID == fKeyID)
				{
					string k3 = SoftwareKey[i].SoftKey2;
					KeyResult expValue;
					KeyResult keyv = ValidCombo(SoftwareKey[i], PCMACAddr, out k3, out expValue);

					if (keyv == KeyResult.OK)
					{
						retValue = true;
						result = keyv;
						kres = keyv;
						break;
					}

					if (keyv == KeyResult.OKKeyOnly )
						result = keyv;

					// Expiry status counts only when the hash matched, because ValidCombo leaves
					// it NoValidKey otherwise; a later matching key can overwrite an earlier key's
					// status.
					if (expValue != KeyResult.NoValidKey && expValue != KeyResult.OK)
						kres = expValue;
				}
			}
			if (result != KeyResult.OK && kres != KeyResult.NoValidKey)
				result = kres;

			return retValue;
		}

		/// <summary>
		/// The hash compare gates everything: a mismatch returns NoValidKey with expStatus
		/// NoValidKey. After a match, a key MAC that differs from pcMac and is not twelve zeros
		/// gives NoValidMAC, yet the expiry status is still computed. k3 returns the computed hash
		/// whatever the outcome.
		/// </summary>
		public KeyResult ValidCombo(SoftwareOption so, string pcMac, 
			out string k3, out KeyResult expStatus)
		{
			KeyResult retVal = KeyResult.NoValidKey;
			expStatus = KeyResult.NoValidKey;

			string fName = GetFeatureName(so.ID);
			string gKey = "";
			// Field order matters: the same strings joined in another order give a different
			// digest.
			string p1 = fName + so.MAC + so.SoftKey1 + so.ExpiryDate + GHParam5;
			gKey = ComputeHash(p1);
			k3 = gKey;

			if(gKey == so.SoftKey2)
			{
				retVal = KeyResult.OKKeyOnly;
				//Validate MAC now
				if(so.MAC != pcMac && so.MAC != "000000000000")
					retVal = KeyResult.NoValidMAC;

				// ValidateExpiryDate returns 99, -99 or 0, which map to OK, Expired or
				// InvalidDate.
				int s1 = ValidateExpiryDate(so.ExpiryDate);
				if (s1 > 0)
					expStatus = KeyResult.OK;
				else if (s1 < 0)
					expStatus = KeyResult.Expired;
				else
					expStatus = KeyResult.InvalidDate;

				// OK needs both an accepted MAC and an unexpired date.
				if (retVal == KeyResult.OKKeyOnly && expStatus == KeyResult.OK)
					retVal = KeyResult.OK;
			}
			return retVal;
		}

		/// <summary>
		/// Validation uses this PC's MAC, so a key made for another machine is rejected unless its
		/// MAC is twelve zeros. An existing entry with the same ID and MAC is overwritten only when
		/// the new expiry parses later; an equal or earlier date leaves it untouched and still
		/// returns true.
		/// </summary>
		public bool AddOrUpdateSoftwareKey(SoftwareOption so)
		{
			string k3;
			KeyResult expValue;

			//It must validate properly since it was done from an XML file
			KeyResult keyv = ValidCombo(so, PCMACAddr, out k3, out expValue);

			if (keyv != KeyResult.OK)
				return false;

			bool newKey = true;
			foreach (SoftwareOption soper in SoftwareKey)
			{
				//Check if same ID.MAC pair. If so, override with unexpired new key
				if (soper.ID == so.ID && soper.MAC == so.MAC)
				{
					//Check for later expiry date
					DateTime s1 = DateTime.Parse(so.ExpiryDate);
					DateTime s2 = DateTime.Parse(soper.ExpiryDate);
					if(s1 > s2)
					{
						soper.ExpiryDate = so.ExpiryDate;
						soper.Name = so.Name;
						soper.SoftKey1 = so.SoftKey1;
						soper.SoftKey2 = so.SoftKey2;
						_KeyAddedOrUpdated = true;
					} 
					newKey = false;
					break;
				}
			}//for each software

			// The array grows by one through a copy, and a copy of the option is stored, so later
			// changes to the caller's object do not reach the list.
			if (newKey)
			{
				//create new one
				SoftwareOption[] tmp = SoftwareKey;
				SoftwareKey = new SoftwareOption[tmp.Length+1];
				tmp.CopyTo(SoftwareKey,0);
				SoftwareOption newso = new SoftwareOption(so);
				SoftwareKey[tmp.Length] = newso;
				_KeyAddedOrUpdated = true;
			}			
			return true;
		}

		/// <summary>
		/// Replaces the list without validation and without setting KeyAddedOrUpdated; the new
		/// array holds the same option objects as NewKeys.
		/// </summary>
		public bool UpdateAllKeys(SoftwareOption[] NewKeys)
		{
			SoftwareKey = new SoftwareOption[NewKeys.Length];
			NewKeys.CopyTo(SoftwareKey,0);
			return true;
		}

		/// <summary>
		/// The returned name is part of the hash input, so renaming a feature breaks its existing
		/// keys, and all unknown IDs share one name. GetFeatureID and GetFeatureList must stay in
		/// step with these names.
		/// </summary>
		public string GetFeatureName(int id)
		{
			string retString = "";
			//Must be in the same order as FeatureID.cs
			int index = id;
			switch (index)
			{
				case 0: 
					retString = "ALLFeatures";
					break;
				case 1:
					retString = "AutoScanXT";
					break;
				default:
					retString = "UnknownFeature";
					break;
			}
			return retString;
		}

		public int GetFeatureID(string name)
		{
			int retString = -1;
			
			switch (name)
			{
				case "ALLFeatures" : 
					retString = 0;
					break;
				case "AutoScanXT":
					retString = 1;
					break;
				default:
					retString = -1;
					break;
			}
			return retString;
		}
		
		public string[] GetFeatureList()
		{
			string[] flist = {"ALLFeatures", "AutoScanXT"};
			return flist;
		}

		#region PRIVATE HELPER METHODS

		//Check and Create hardware software check elements
		private bool CheckHardwareInfo(bool autoCreate)
		{
			// Returns false when hardware info was missing, even if autoCreate has just created
			// it.
			bool retValue = true;
			if (HardwareInformation == null)
			{
				retValue = false;
				if (autoCreate)
				{
					HardwareInformation = new PCInfo();
					HardwareInformation.MAC = PCMACAddr;
					HardwareInformation.Description = "Network Card ID";
				}
			}
			return retValue;
		}

		private bool CheckSoftwareKeys(bool autoCreate)
		{
			bool retValue = true;
			if(SoftwareKey == null)
			{
				retValue = false;
				if (autoCreate)
				{
					// The default entry is feature 0 on this PC's MAC with the never-expire date,
					// and ValidateOptionKey accepts feature 0 without checking it.
					int id = 0;
					SoftwareKey = new SoftwareOption[1];
					SoftwareKey[0] = new SoftwareOption();
					SoftwareKey[0].ID = id;
					SoftwareKey[0].MAC = PCMACAddr;
					SoftwareKey[0].Name = GetFeatureName(id);
					SoftwareKey[0].ExpiryDate = "9999/99/99";
					SoftwareKey[0].SoftKey1 = "KeyNotNeededForThese";
					SoftwareKey[0].SoftKey2 = "KeyNotNeededForThese";
				}
			}
			return retValue;
		}

		//Valid returns for a valid key we have 
		//		99 - for no expiry date or a date not yet passed
		//	   -99 - expiry date is in the past
		//		0  - Date not in right format
		private int ValidateExpiryDate(string expdate)
		{
			int retVal = 99;
			// The never-expire string is caught before parsing, because its month of 99 cannot be
			// parsed and would otherwise land in the catch as an invalid date.
			if (expdate == "9999/99/99")
				return 99;
			try
			{
				DateTime exp = DateTime.Parse(expdate);
				// Adding a day keeps a key usable through its whole expiry day: a date parsed as
				// midnight starting day D only counts as past once the clock reaches midnight
				// starting day D+1.
				exp = exp.AddDays(1); //Customer wants exp to be next day
				if (exp < DateTime.Now)
					retVal = -99; 
			}
			catch
			{
				retVal = 0;
			}
			return retVal;
		}


		/// <summary>
		/// Fills len non-zero random bytes, Base64-encodes them and swaps non-alphanumeric
		/// characters through ValidateString; for example, len 6 gives 8 characters.
		/// </summary>
		public string GenerateRandomString(int len)
		{
			byte[] bity = new byte[len];
			RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider();

			rand.GetNonZeroBytes(bity);

			string retString = Convert.ToBase64String(bity);
			ValidateString(ref retString);
			
			return retString;
		}

		//Method to remove invalid chareacters from string
		//Based on url ascii table at http://www.asciitable.com/
		//Replaces each invalid char with one from a fixed set of valid chars
		private void ValidateString(ref string strdata)
		{
			// Each character outside 0-9, A-Z and a-z is replaced by valid[badCount % 10], so
			// replacements start at the second entry: the first bad character becomes 's', the
			// second 'W', the tenth '1'. The same input always maps to the same output, which
			// keeps ComputeHash repeatable.
			char[] valid = {'1', 's', 'W', '3', 'R', 'J', '5', 'x', 'N', 'g'};
			int badCount = 0;
			int validpos= 0;
			char[] carr1 = strdata.ToCharArray();
			
			for(int i=0; i<carr1.Length;i++)
			{
				if ((carr1[i] < '0' || carr1[i] > 'z') || 
					(carr1[i] > '9' && carr1[i] < 'A') ||
					(carr1[i] > 'Z' && carr1[i] < 'a'))
				{
					badCount++;
					validpos = badCount%10;
					carr1[i] = valid[validpos];
				}
			}
			strdata = new string(carr1);
		}

		//Generate the hash key based on input string and the mkey
		private string GenerateHash(string name, string macaddr, string ckey, 
			string expdate, string mKey)
		{
			string p1 = name + macaddr + ckey + expdate + mKey;
			string p2 = ComputeHash(p1);
			return p2;
		}

		//Compute hash of the input string
		private string ComputeHash(string sdata)
		{
	        // Encode string
			byte[] data = System.Text.Encoding.UTF8.GetBytes(sdata);

			// SHA-1 over the UTF-8 bytes gives 20 bytes, which Base64 turns into 28 characters
			// ending in one '='; ValidateString then replaces that '=' and any '+' or '/'.
			SHA1 sha1 = new SHA1Managed();
	        
			// Get the hashed data
			byte[] hashedData = sha1.ComputeHash(data);

			string retString = Convert.ToBase64String(hashedData);
			ValidateString(ref retString);

			return retString;
		}

		#endregion //End PRIVATE HELPERS REGION

		#region HARDWARE METHODS
		/// <summary>
		/// Queries WMI Win32_NetworkAdapterConfiguration and takes the first adapter whose
		/// IPEnabled is true, removing colons so the address is twelve hex digits. Returns an empty
		/// string when no adapter qualifies, and on machines with several adapters the enumeration
		/// order decides which one is used.
		/// </summary>
		public string GetMACAddress()
		{		
			string macAddr = "";

			ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection moc = mc.GetInstances();
		
			foreach(ManagementObject mo in moc)
			{
				if((bool)mo["IPEnabled"] == true)
				{
					macAddr = mo["MacAddress"].ToString();
					//We are going to work with macAddr w/o ':'
					macAddr = macAddr.Replace(":","");
					Console.WriteLine( macAddr);
					mo.Dispose();//remove extra
					break;
				}
				mo.Dispose();
			}
			return macAddr;
		}
		#endregion //End HARDWARE METHODS
	}


	public class PCInfo
	{
		[XmlElementAttribute()]	public string Description="";
		[XmlElementAttribute()]	public string MAC="";
	}
	
	
	public class SoftwareOption
	{
		[XmlElementAttribute()]	public int ID=0;
		[XmlElementAttribute()] public string Name="";
		[XmlElementAttribute()] public string MAC="";
		[XmlElementAttribute()] public string ExpiryDate="";
		[XmlElementAttribute()] public string SoftKey1="";
		[XmlElementAttribute()] public string SoftKey2="";

		public SoftwareOption()
		{

		}

		/// <summary>
		/// Field-by-field copy, used when AddOrUpdateSoftwareKey appends a new key.
		/// </summary>
		public SoftwareOption(SoftwareOption so)
		{
			ID = so.ID;
			Name = so.Name;
			MAC = so.MAC;
			ExpiryDate = so.ExpiryDate;
			SoftKey1 = so.SoftKey1;
			SoftKey2 = so.SoftKey2;
		}
	}
}
