// The Wardrobes scene's data tables: the lists its managers hold in the scene and the TextAssets they parse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Every Fill method writes a manager's fields by their names through EngineHost.Set, so each
    /// string naming a field must match that manager's own field. Tables come from the component's
    /// section of the scene JSON. Text assets come from Resources through SceneBuilder.Text, which
    /// throws FileNotFoundException when a file is missing.
    /// </summary>
    public static class WardrobesData
    {
        // One family of InteriorsManager's catalogue: its widths, the number of interior options per width, the
        // heights and depths of every option, and each option's InteriorDetails.OptionNum (null: the option's index).
        public class CatalogueEntry
        {
            public ProductInfo.ProductFamily Family;
            public float[] Widths, Heights, Depths;
            /// <summary>
            /// Keys are widths read from JSON property names with the invariant culture, so a key
            /// "0.5" becomes 0.5f whatever the machine's locale.
            /// </summary>
            public Dictionary<float, int> Options;
            public int[] OptionNums;
        }

        // The scene's part for one component, from Resources/SceneData/Wardrobes.json.
        static JsonElement Scene(string component)
        {
            // SceneBuilder.BeginLoad sets EngineHost.ResourcesFolder. Before that, the folder is
            // searched for again, which throws DirectoryNotFoundException if none is found.
            var folder = EngineHost.ResourcesFolder ?? SceneBuilder.ResourcesFolder();
            // The file is read and parsed afresh on every call, so each Fill method costs one
            // parse. Clone copies the component's element out so that it stays usable after the
            // using block disposes the document.
            using (var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "SceneData", "Wardrobes.json"))))
                return doc.RootElement.GetProperty(component).Clone();
        }

        /// <summary>
        /// GetProperty throws KeyNotFoundException for a missing name, and GetString or GetSingle
        /// throw when the value has the wrong JSON kind, so any missing or mistyped entry stops the
        /// scene load.
        /// </summary>
        static string Str(JsonElement e, string name) { return e.GetProperty(name).GetString(); }
        static float Num(JsonElement e, string name) { return e.GetProperty(name).GetSingle(); }
        static float[] Floats(JsonElement e) { return e.EnumerateArray().Select(x => x.GetSingle()).ToArray(); }
        static string[] Strings(JsonElement e) { return e.EnumerateArray().Select(x => x.GetString()).ToArray(); }
        /// <summary>
        /// Swatches and decal images are blank 4x4 textures that carry only the name given in the
        /// JSON.
        /// </summary>
        static Texture2D Tex(string name) { return new Texture2D(4, 4) { name = name }; }

        public static void FillSkuCodes(SKUCodeGenerator g)
        {
            // Each property of this section names a SKUCodeGenerator field, and its array of
            // {Type, Code} objects becomes that field's CodePair array. A new list therefore needs
            // only a JSON entry, provided the field exists.
            foreach (var list in Scene("SKUCodeGenerator").EnumerateObject())
                EngineHost.Set(g, list.Name, list.Value.EnumerateArray()
                    .Select(p => new SKUCodeGenerator.CodePair { Type = Str(p, "Type"), Code = Str(p, "Code") }).ToArray());
        }

        public static void FillConfig(ConfigManager c)
        {
            var data = Scene("ConfigManager");
            // Both lists share one shape: an array of {CalcValue, OrigValue} numbers per field.
            foreach (var field in new[] { "m_MmInchesPairs", "m_MmFeetPairs" })
                EngineHost.Set(c, field, data.GetProperty(field).EnumerateArray()
                    .Select(p => new ConfigManager.ValuePair { CalcValue = Num(p, "CalcValue"), OrigValue = Num(p, "OrigValue") }).ToArray());
            EngineHost.Set(c, "m_MinLoftHeight", Num(data, "m_MinLoftHeight"));
            EngineHost.Set(c, "m_CornerWardrobeWidth", Num(data, "m_CornerWardrobeWidth"));
            // The event is made only while the field is still null, so an event the scene already
            // set keeps its listeners.
            if (EngineHost.Get(c, "m_ConfigurationChanged") == null) EngineHost.Set(c, "m_ConfigurationChanged", new ProductConfigChangedEvent());
        }

        public static void FillFinishes(FinishManager f, FinishMapping m)
        {
            var data = Scene("FinishManager");
            EngineHost.Set(f, "m_FinishTexturesPath", Str(data, "m_FinishTexturesPath"));
            // The nesting runs families, then parent groups, then finishes. Family must spell a
            // ProductFamily member exactly, since Enum.Parse is case-sensitive here and throws
            // otherwise.
            EngineHost.Set(f, "m_FinishList", data.GetProperty("m_FinishList").EnumerateArray().Select(family => new FinishManager.ProductFinishPair
            {
                Family = Enum.Parse<ProductInfo.ProductFamily>(Str(family, "Family")),
                FinishParentList = family.GetProperty("FinishParentList").EnumerateArray().Select(parent => new FinishManager.FinishParent
                {
                    FinishParentName = Str(parent, "FinishParentName"),
                    FinishOrder = parent.GetProperty("FinishOrder").GetInt32(),
                    Finishes = parent.GetProperty("Finishes").EnumerateArray()
                        .Select(x => new FinishManager.FinishInfo { FinishName = Str(x, "FinishName"), SwatchTex = Tex(Str(x, "SwatchTex")) }).ToArray(),
                }).ToArray(),
            }).ToArray());
            EngineHost.Set(f, "m_FinishPairList", data.GetProperty("m_FinishPairList").EnumerateArray()
                .Select(p => new FinishManager.FinishOptionsPair { MainFinish = Str(p, "MainFinish"), Options = Strings(p.GetProperty("Options")) }).ToArray());
            EngineHost.Set(m, "m_MappingJson", SceneBuilder.Text("FinishMapping"));
            EngineHost.Set(m, "m_MaterialMappingJson", SceneBuilder.Text("FinishMaterialMapping"));
        }

        public static void FillBundleParts(BundlePartsManager b)
        {
            EngineHost.Set(b, "m_BundlePartsJSON", SceneBuilder.Text("BundleParts"));
        }

        public static void FillDecals(DecalsManager d)
        {
            // This table is stored as a List, while the other tables are stored as arrays.
            EngineHost.Set(d, "m_DecalDetails", Scene("DecalsManager").GetProperty("m_DecalDetails").EnumerateArray().Select(x => new DecalsManager.DecalDetails
            {
                decalName = Str(x, "decalName"),
                finishName = Strings(x.GetProperty("finishName")),
                texture = Tex(Str(x, "texture")),
                isActive = x.GetProperty("isActive").GetBoolean(),
                sku = Str(x, "sku"),
            }).ToList());
            EngineHost.Set(d, "decalsMappingJson", SceneBuilder.Text("DecalsMapping"));
        }

        public static void FillTextureTiling(TextureTilingManager t)
        {
            EngineHost.Set(t, "m_TextureTilingJSON", SceneBuilder.Text("TextureTiling"));
        }

        // The price list's file name (the code never reads m_PriceDetailsJSON: prices come from the server).
        public static void FillPriceDetails(OrderPlacingManager o)
        {
            EngineHost.Set(o, "m_PriceDetailsFileName", Str(Scene("OrderPlacingManager"), "m_PriceDetailsFileName"));
        }

        public static List<CatalogueEntry> Catalogue()
        {
            // optionNums may be left out of an entry. OptionNums then stays null, which the class
            // comment ties to using each option's index instead.
            return Scene("Catalogue").EnumerateArray().Select(e => new CatalogueEntry
            {
                Family = Enum.Parse<ProductInfo.ProductFamily>(Str(e, "family")),
                Widths = Floats(e.GetProperty("widths")),
                Heights = Floats(e.GetProperty("heights")),
                Depths = Floats(e.GetProperty("depths")),
                Options = e.GetProperty("options").EnumerateObject().ToDictionary(o => float.Parse(o.Name, CultureInfo.InvariantCulture), o => o.Value.GetInt32()),
                OptionNums = e.TryGetProperty("optionNums", out var nums) ? nums.EnumerateArray().Select(x => x.GetInt32()).ToArray() : null,
            }).ToList();
        }
    }
}
