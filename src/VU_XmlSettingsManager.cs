/*
 * Keeps settings in memory as an XDocument shaped Settings/section/key, loaded from a file beside
 * the application or created and written at once. Get reads a value with a fallback, and Set
 * creates any missing elements. The file is written by Set with autoSave, by Save, by Dispose and
 * at process exit.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Overlay2Chroma;

public class VU_XmlSettingsManager : IDisposable
{
    private readonly string _filePath;
    private XDocument _doc;

    public XElement? Root => _doc?.Root;

    public VU_XmlSettingsManager(string fileName = "i-lastdata.xml")
    {
        _filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        Init();

        // Auto-Save on exit
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
    }

    private void Init()
    {
        if (File.Exists(_filePath))
        {
            // Malformed XML makes Load throw, and that exception leaves the constructor.
            _doc = XDocument.Load(_filePath);
            return;
        }
        _doc = new XDocument(new XElement("Settings"));
        Save();
    }

    public string Get(string section, string key, string defaultValue = "")
    {
        // A missing section or key returns defaultValue, so Get("Color", "ColorPicker") on a fresh
        // file gives "".
        return _doc?.Root?.Element(section)?.Element(key)?.Value ?? defaultValue;
    }

    public void Set(string section, string key, string value, bool autoSave = false)
    {
        if (_doc == null)
        {
            _doc = new XDocument(new XElement("Settings"));
        }

        if (_doc.Root == null)
        {
            _doc.Add(new XElement("Settings"));
        }

        XElement root = _doc.Root;
        XElement sec = root.Element(section);
        if (sec == null)
        {
            sec = new XElement(section);
            root.Add(sec);
        }

        // Element returns the first match, so if a key appears twice only the first copy is
        // updated.
        XElement k = sec.Element(key);
        if (k == null)
            sec.Add(new XElement(key, value));
        else
            k.Value = value;
        if (autoSave) Save();
    }

    public void Save()
    {
        if (_doc == null) return;
        _doc.Save(_filePath);
    }
    public void Dispose()
    {
        Save();
        GC.SuppressFinalize(this);
    }
}
