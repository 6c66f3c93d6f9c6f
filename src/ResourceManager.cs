/*
 * Holds materials, level objects and XML text assets set in the inspector and looks them up by
 * name, returning the first match or null. In Awake each XML asset is parsed into an XmlDocument
 * stored at the same index, so a document lookup matches the name in xmlFiles and returns the
 * document from the parallel array.
 */
using UnityEngine;
using System.Xml;

public class ResourceManager : MonoBehaviour
{
	public Material[] materials;
	public GameObject[] levelObjects;
	public TextAsset[] xmlFiles;
	
	private XmlDocument[] xmlFileDocuments;
	
	void Awake()
	{
		PrepareXMLDocuments();
	}
	
	public Material GetMaterialByName(string name)
	{
		for(int i=0; i<materials.Length; i++)
		{
			if(materials[i] != null && materials[i].name == name)
			{
				return materials[i];
			}
		}
		
		return null;
	}
	
	public GameObject GetLevelObjectsByName(string name)
	{
		for(int i=0; i<levelObjects.Length; i++)
		{
			if(levelObjects[i] != null && levelObjects[i].name == name)
			{
				return levelObjects[i];
			}
		}
		
		return null;
	}
	
	public TextAsset GetXMLFileTextByName(string name)
	{
		for(int i=0; i<xmlFiles.Length; i++)
		{
			if(xmlFiles[i] != null && xmlFiles[i].name == name)
			{
				return xmlFiles[i];
			}
		}
		
		return null;
	}
	
	public XmlDocument GetXMLFileDocumentByName(string name)
	{
		for(int i=0; i<xmlFileDocuments.Length; i++)
		{
			if(xmlFileDocuments[i] != null && xmlFiles[i].name == name)
			{
				return xmlFileDocuments[i];
			}
		}
		
		return null;
	}

	private void PrepareXMLDocuments()
	{
		xmlFileDocuments = new XmlDocument[xmlFiles.Length];
	
		for(int i=0; i<xmlFiles.Length; i++)
		{
			// A null asset leaves a null slot, keeping indices aligned with xmlFiles.
			if(xmlFiles[i] == null)
			{
				continue;
			}
			
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xmlFiles[i].text);
			
			xmlFileDocuments[i] = doc;
		}
	}
}
