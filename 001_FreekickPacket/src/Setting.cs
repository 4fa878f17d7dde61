/*
 * Loads an encrypted build settings resource on first use, decrypts it with Zml and parses the XML
 * into a tree of Node objects keyed by element name. Lookups take slash-separated paths, which are
 * turned into a stack of names that the Node methods pop one level at a time. String results are
 * cached per key, and the typed getters parse that string. Clear drops the singleton, so the next
 * access reloads the resource with empty caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class Setting
{
    /// <summary>
    /// Holds no element of its own; the XML root element becomes its child.
    /// </summary>
    protected Node _root = new Node();
    /// <summary>
    /// Also stores string.Empty for paths that were not found, so each missing key is logged only
    /// once.
    /// </summary>
    protected Dictionary<string, string> _stringCacheValues = new Dictionary<string, string>();
    protected Dictionary<string, int> _intCacheValues = new Dictionary<string, int>();
    protected Dictionary<string, bool> _boolCacheValues = new Dictionary<string, bool>();
    protected Dictionary<string, double> _doubleCacheValues = new Dictionary<string, double>();
    
    /// <summary>
    /// Private, so only the instance getter creates it. If the buildinfo asset is missing, zml is
    /// null and reading its bytes throws.
    /// </summary>
    private Setting()
    {
        TextAsset zml = Resources.Load("Platform/buildinfo", typeof(TextAsset)) as TextAsset;
        string xmlText = Zml.LoadZml(zml.bytes);
        using (StringReader strReader = new StringReader(xmlText))
        {
            using (XmlReader xmlReader = XmlReader.Create(strReader))
            {
                _root.ParseXml(xmlReader);
            }
        }
    }
    
    protected static Setting _instance = null;
    public static Setting instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Setting();
            }
            return _instance;
        }
    }
    
    public static void Clear()
    {
        _instance = null;
    }
    
    public string GetStringValue(string key)
    {
        string value;
        if (_stringCacheValues.TryGetValue(key, out value) == true)
        {
            return value;
        }

        // Example: "/a/b" splits into "", "a" and "b". The loop stops before index 0, which drops
        // the first piece, and pushes b before a, so a is popped first and looked up among the
        // root's children.
        string[] keys = key.Split('/');
        Stack<string> address = new Stack<string>();
        for (int i = keys.Length - 1; i > 0; --i)
        {
            address.Push(keys[i]);
        }
        // GetValue pops the stack as it goes down the tree; an element with no text yields null.
        value = _root.GetValue( address );
        _stringCacheValues.Add(key, value);
        return value;
    }
    public double GetDoubleValue(string key)
    {
        double value;
        if (_doubleCacheValues.TryGetValue(key, out value) == true)
        {
            return value;
        }
        
        // A missing, null or unparsable string leaves value at 0, because TryParse sets its out
        // value to the default on failure. Parsing uses the current culture.
        double.TryParse(GetStringValue(key), out value);
        return value;
    }
    public int GetIntValue(string key)
    {
        int value;
        if (_intCacheValues.TryGetValue(key, out value) == true)
        {
            return value;
        }
        
        int.TryParse(GetStringValue(key), out value);
        return value;
    }
    public bool GetBoolValue(string key)
    {
        bool value;
        if (_boolCacheValues.TryGetValue(key, out value) == true)
        {
            return value;
        }
        
        // Accepts true or false in any letter case; any other text gives false.
        bool.TryParse(GetStringValue(key), out value);
        return value;
    }
    
    /// <summary>
    /// Uses the same path rules as GetStringValue but returns the names of the child elements at
    /// that node, and caches nothing.
    /// </summary>
    public string[] GetNodeNames( string key )
    {
        string[] keys = key.Split('/');
        Stack<string> address = new Stack<string>();
        for (int i = keys.Length - 1; i > 0; --i)
        {
            address.Push(keys[i]);
        }
        return _root.GetNodeName(address);
    }
    
    public class Node
    {
        protected string            _value;
        protected Dictionary<string, Node> _nodes = new Dictionary<string, Node>();
        
        public Node()
        {
        }
        
        /// <summary>
        /// Reads until the end tag of the element that owns this node, recursing into each child
        /// element. Attributes, comments and whitespace are not stored. Two sibling elements with
        /// the same name make Dictionary.Add throw.
        /// </summary>
        public void ParseXml(XmlReader reader)
        {
            while (reader.Read())
            {
                switch ( reader.NodeType )
                {
                    case XmlNodeType.Element: // The node is an element.
                        Node node = new Node();
                        _nodes.Add(reader.Name, node);
                        // A self-closing element has no end tag to end its own parse.
                        if (!reader.IsEmptyElement)
                            node.ParseXml(reader);
                        break;
                    case XmlNodeType.Text: // The text content of the node.
                        _value = reader.Value;
                        break;
                    case XmlNodeType.CDATA: // A CDATA section.
                        _value = reader.Value;
                        break;
                    case XmlNodeType.EndElement: // End of an element.
                        // Hands control back to the parent's loop, which goes on with the next
                        // sibling.
                        return;
                }
            }
        }
        
        public string GetValue(Stack<string> address)
        {
            if (address.Count == 0)
            {
                return _value;
            }
            
            string key = address.Pop();

            Node node;
            // Logs the miss and returns string.Empty rather than throwing.
            if (_nodes.TryGetValue(key, out node) == false)
            {
                Debug.LogError("Key를 찾을수 없습니다. key=" + key);
                return string.Empty;
            }

            return _nodes[key].GetValue(address);
        }
        
        public string[] GetNodeName(Stack<string> address)
        {
            if(address.Count == 0)
            {
                List<string> nodeName = new List<string>();
                foreach (var elem in _nodes)
                {
                    nodeName.Add(elem.Key);
                }
                return nodeName.ToArray();
            }
            
            // An unknown segment here makes the indexer throw KeyNotFoundException, unlike
            // GetValue.
            string key = address.Pop();
            
            return _nodes[key].GetNodeName(address);            
        }
        
        /// <summary>
        /// Builds an indented dump with one "name = value" line per node, each level indented one
        /// tab further than its parent. For example, children of a node dumped at tab 0 start with
        /// one tab.
        /// </summary>
        public string ToDebugString(string nodeName, int tab = 0)
        {
            string str = string.Empty;
            for (int i = 0; i < tab; ++i)
            {
                str += "\t";
            }
            str += nodeName;
            str += " = ";
            str += _value;
            str += "\n";
            foreach (var node in _nodes)
            {
                str += node.Value.ToDebugString(node.Key, tab + 1);
            }
            return str;
        }
    }
}
