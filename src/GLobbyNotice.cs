/*
 * Carries one lobby notice and packs it into a byte-keyed dictionary that can hold several
 * notices: notice n uses keys 4n to 4n+3 for type, title, contents and optional url, e.g. notice 2
 * uses keys 8 to 11.
 */
using System.Collections.Generic;

public class GLobbyNotice
{
	public enum eTYPE
	{
		EVENT = 0,
		UPDATE,
		NOTICE
	}

	public string title, contents, url;

	public eTYPE type;

	public GLobbyNotice ()
	{
	}

	public GLobbyNotice (Dictionary<byte, object> data, byte index)
	{
		this.type = (eTYPE)(int)data [(byte)(index * 4 + 0)];
		this.title = (string)data [(byte)(index * 4 + 1)];
		this.contents = (string)data [(byte)(index * 4 + 2)];
		if (data.ContainsKey ((byte)(index * 4 + 3)))
			this.url = (string)data [(byte)(index * 4 + 3)];
	}

	public void ToData (Dictionary<byte, object> data, byte index)
	{
		data.Add ((byte)(index * 4 + 0), this.type);
		data.Add ((byte)(index * 4 + 1), this.title);
		data.Add ((byte)(index * 4 + 2), this.contents);
		if (!string.IsNullOrEmpty (this.url))
			data.Add ((byte)(index * 4 + 3), this.url);
	}

}
