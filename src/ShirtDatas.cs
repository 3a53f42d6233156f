/*
 * Reads shirt number layouts from the XML text asset at the Resources path Model/ShirtData on
 * first use and caches them in a static dictionary keyed by each entry's id attribute. Every child
 * element of an entry becomes a NumberData with a position, a scale and a list of colours.
 * GetDictShirtDatas turns the same cache into a list of id and data pairs.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable]
public class NumberData
{
	public int x;
	public int y;
	public float scale;
	public List<Color> listColor = new List<Color>( );

	public NumberData( XmlNode xmlNode )
	{
		x = int.Parse( xmlNode.Attributes["x"].Value );
		y = int.Parse( xmlNode.Attributes["y"].Value );
		// Scale is parsed with the invariant culture, so a decimal point is read the same way on
		// every device locale.
		scale = float.Parse( xmlNode.Attributes["s"].Value, CultureInfo.InvariantCulture );

		for ( int i = 0; i < xmlNode.ChildNodes.Count; i ++ )
		{
			XmlNode _childNode = xmlNode.ChildNodes.Item( i );
			// Only child elements named color add to the list; all others are skipped.
			if ( _childNode.Name == "color" )
			{
				// Dividing by 255 maps 0–255 channels into Unity's 0–1 range; for example, 128
				// becomes about 0.502.
				float _r = float.Parse( _childNode.Attributes["r"].Value ) / 255;
				float _g = float.Parse( _childNode.Attributes["g"].Value ) / 255;
				float _b = float.Parse( _childNode.Attributes["b"].Value ) / 255;

				listColor.Add( new Color( _r, _g, _b, 255 ) );
			}
		}
	}
}
[System.Serializable]
public class ShirtDatas
{
	private static Dictionary<string, List<NumberData>> _datas = null;

	public static List<NumberData> GetNumberDatasByID ( string id )
	{
		if ( _datas == null )
		{
			LoadData();
		}

		// An id missing from the file makes the indexer throw KeyNotFoundException.
		return _datas[id];
	}

	// load data
	private static void LoadData() {
	  TextAsset shirtDatas = Resources.Load<TextAsset>("Model/ShirtData");
	  if (shirtDatas != null) {
	    XmlTextReader _textReader = new XmlTextReader(new StringReader(shirtDatas.text));
	    // Stops the reader from resolving external resources referenced by the XML.
	    _textReader.XmlResolver = null;
	    XmlDocument _dataDoc = new XmlDocument( );
	    _dataDoc.Load( _textReader );
	    _datas = new Dictionary<string, List<NumberData>>( );

	    // The root element is taken as the document's last child, so a declaration before it is
	    // passed over; a wrong name is only logged, and parsing carries on.
	    XmlNode _xmlNode = _dataDoc.LastChild;
	    if ( _xmlNode.Name != "shirt_data" ) { UnityEngine.Debug.LogError ( "This is not a shirt data file" ); }

		int _len = _xmlNode.ChildNodes.Count;
	    for ( int i = 0; i < _len; i ++ )
	    {
	      XmlNode _node = _xmlNode.ChildNodes.Item(i);
	      string _textureFileName = _node.Attributes["id"].Value;
	      // Entries that share an id append to one list rather than replacing it.
	      if ( !_datas.ContainsKey ( _textureFileName ) ) _datas.Add( _textureFileName, new List<NumberData>() );

	      for ( int j = 0; j < _node.ChildNodes.Count; j ++ )
	      {
	        _datas[_textureFileName].Add( new NumberData ( _node.ChildNodes.Item(j) ) );
	      }
	    }
	  }
	}
	
	public static List<DictShirtDatas> GetDictShirtDatas(){
		if(_datas==null) {
			LoadData();
		}
		// The pairs reference the cached lists, so changing one changes what GetNumberDatasByID
		// returns.
		List<DictShirtDatas> _l = new List<DictShirtDatas>();
		string[] _keys =new string[_datas.Keys.Count];
		_datas.Keys.CopyTo(_keys,0);
		for(int i=0;i<_keys.Length;i++){
			DictShirtDatas _d = new DictShirtDatas();
			_d.dictId = _keys[i];
			_d.listNumberData = _datas[_keys[i]];
			_l.Add(_d);
		}
		return _l;
	}
}

[System.Serializable]
public class DictShirtDatas{
    public string dictId;
    public List<NumberData> listNumberData;
}
