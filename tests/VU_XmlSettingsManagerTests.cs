/*
 * Tests of VU_XmlSettingsManager, the part of the program that runs off Windows: the settings file
 * beside the program, reading with a fallback, and when values reach the file. Each test uses a
 * file name of its own, kept beside the test assembly as the program keeps i-lastdata.xml.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace Overlay2Chroma;

public class VU_XmlSettingsManagerTests
{
    private static string NewFileName() => $"test-{Guid.NewGuid():N}.xml";

    [Fact]
    public void FreshFileIsCreatedBesideTheProgramAndGetFallsBack()
    {
        var name = NewFileName();
        var settings = new VU_XmlSettingsManager(name);

        var path = Path.Combine(AppContext.BaseDirectory, name);
        Assert.Equal("Settings", XDocument.Load(path).Root!.Name.LocalName);
        Assert.Equal("", settings.Get("Color", "ColorPicker"));
        Assert.Equal("#00FF00", settings.Get("Color", "ColorPicker", "#00FF00"));
    }

    [Fact]
    public void SetWithAutoSaveIsReadBackByTheNextStart()
    {
        var name = NewFileName();
        new VU_XmlSettingsManager(name).Set("Color", "ColorPicker", "#112233", autoSave: true);

        Assert.Equal("#112233", new VU_XmlSettingsManager(name).Get("Color", "ColorPicker"));
    }

    [Fact]
    public void SetOnAnExistingKeyReplacesItsValue()
    {
        var settings = new VU_XmlSettingsManager(NewFileName());
        settings.Set("Color", "ColorPicker", "#112233");
        settings.Set("Color", "ColorPicker", "#445566");

        Assert.Equal("#445566", settings.Get("Color", "ColorPicker"));
        Assert.Single(settings.Root!.Element("Color")!.Elements("ColorPicker"));
    }

    [Fact]
    public void WithoutAutoSaveOnlySaveOrDisposeWritesTheFile()
    {
        var name = NewFileName();
        var settings = new VU_XmlSettingsManager(name);
        settings.Set("Color", "ColorPicker", "#112233");
        Assert.Equal("", new VU_XmlSettingsManager(name).Get("Color", "ColorPicker"));

        settings.Save();
        Assert.Equal("#112233", new VU_XmlSettingsManager(name).Get("Color", "ColorPicker"));

        settings.Set("Color", "ColorPicker", "#445566");
        settings.Dispose();
        Assert.Equal("#445566", new VU_XmlSettingsManager(name).Get("Color", "ColorPicker"));
    }
}
