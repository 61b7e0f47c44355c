using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class XMLParser {
	

	// находим файл, прогружаем его в XML
	public TextAsset GetXmlData(string fileName) {		
		TextAsset textAsset = (TextAsset)Resources.Load (fileName);
		// обязательно указываем неприменение этих ресурсов

		Resources.UnloadUnusedAssets ();

		return textAsset;
				
	}
	
	//Чиатем машины из XML-файла
	public List<Icons> ReadCarsFromXml(string fileName) {
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		
		// A missing resource gives null here, which throws before any parsing starts.
		doc.LoadXml(GetXmlData(fileName).text);
		
		List<Icons> carsList = new List<Icons> ();
		
		XmlNodeList carList = doc.GetElementsByTagName("car");
		foreach (XmlNode car in carList) {
			Icons car_icon;
			car_icon = new Icons();
			// Each car needs both attributes; if one is missing, the lookup gives null and reading
			// Value throws.
			car_icon.name = car.Attributes["name"].Value;
			car_icon.nameScene = car.Attributes["nameScene"].Value;
			XmlNodeList parts = car.ChildNodes;
			// One frame list per car holds the frames of all its parts.
			car_icon.frames = new List<string>();
			foreach(XmlNode part in parts)
			{
				XmlNodeList frames = part.ChildNodes;
				foreach(XmlNode frame in frames)
				{
					car_icon.frames.Add(frame.Attributes["name"].Value);
				}
			}
			carsList.Add(car_icon);
		}
		return carsList;
	}
	
}
