/*
 * An immutable record of a bundle's version, size, language and type, all set in the constructor
 * and exposed as read-only properties. Empty returns a new zero-version, zero-size instance on
 * every call.
 */
using System;

public class BundleInfo {

	public enum BUNDLE_TYPE {
		BUNDLE,
		BINARY
	};

	private int version;
	private uint size;
	private string lang;
	private BUNDLE_TYPE type;
	
	public BundleInfo(int version, uint size, string lang = "", BUNDLE_TYPE type = BUNDLE_TYPE.BUNDLE) {
		this.lang = lang;
		this.version = version;
		this.size = size;
		this.type = type;
	}
	
	public int Version {
		get { return version; } 
	}

	public uint Size {
		get { return size; }
	}

	public string Lang {
		get { return lang; }
	}

	public BUNDLE_TYPE Type {
		get { return type; }
	}

	public static BundleInfo Empty {
		get { return new BundleInfo(0, 0, string.Empty); }
	} 
}
