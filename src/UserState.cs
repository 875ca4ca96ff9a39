/*
 * Server response record whose XmlElement attributes set each field's element name for XML
 * serialization.
 */
using System.Xml.Serialization;

public class UserState {
	
	[XmlElement("serverSettings")]
	public ServerSettingsData serverSettings;

	[XmlElement("salt")]
	public string salt;
	[XmlElement("token")]
	public string token;
	
	[XmlElement("invite")]
	public string invite;
	
	[XmlElement("keysRequired")]
	public int keysRequired;
	[XmlElement("keysAvaliable")]
	public int keysAvaliable;
	
	[XmlElement("referralCodeEntered")]
	public bool referralCodeEntered;
	
	/// <summary>
	/// 0 marks success; ParseUserState copies the other fields only in that case.
	/// </summary>
	[XmlElement("errorCode")]
	public int errorCode;

	public override string ToString () {
		return Utils.AllFieldsToSting(this);
	}
}
