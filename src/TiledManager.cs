using UnityEngine;

// MANAGER SCRIPT HOLDING THE CURRENT LEVEL, READS PROPERTIES FROM TMX MAP XML

public class									TiledManager								// represents the manager singleton which holds the current "Level" and gives access to its tilesets and map properties
{
	//attributes
	//level
	private TiledLevel							managedLevel;
	//methods
	private static TiledManager 				instance																	= null;					// singleton instance of TiledManager
	public static TiledManager 					Instance																	// public getter for instance
	{
		get
		{
			// Created on first access and reused afterwards.
			if (instance == null)
			{
				instance = new TiledManager();
			}
			
			return instance;
		}
	}

	public TiledLevel							Level																		// public getter for managedLevel
	{
		get
		{
			return managedLevel;
		}
		set
		{
			managedLevel = value;
		}
	}

	public TiledTileset 						GetTileset																	( string name )											// getter for the specified tileset
	{
		// Level must be set first; with no level this throws a NullReferenceException.
		return managedLevel.GetTileset(name);
	}
																	
	public string ParseXmlProperty												( XMLNode node, string name )							// parses a tmx- file node for property values
	{
		// Try to find this property in map properties XML
		XMLNodeList propertyList = node.GetNodeList("map>0>properties>0>property");
		foreach (XMLNode xmlNode in propertyList)
		{
			string propertyName = xmlNode.GetValue("@name");
			
			// Names match case-sensitively and the first match wins, so later duplicates are
			// ignored.
			if (propertyName == name)
			{
				return xmlNode.GetValue("@value");
			}
		}
		
		// Null means the map has no property with this name.
		return null;
	}
}
