/*
 * Builds data-set-file objects from scenario XML elements. The element name picks the kind:
 * ExternalFile gives an external file, and EntityFile gives a built-in file. A built-in file also
 * loads its rows from an XML file under the model directory, either through BuiltinData.ReadData
 * or by parsing EntityType elements here. MakeMappingOfDataSetFile loads a mapping from a mappings
 * file only for children of an ExternalFile element and otherwise returns null.
 */
using System.Xml.Linq;
using System;
using System.Linq;
using System.IO;
using GarveRo.DataEntityTypes;
using SynoLio;

namespace GarveRo.Serial;

/// <summary>
/// class to facilitate (de)serialzation of InputData objects
/// </summary>
internal class InputDataSerializer {

   public static IModelDataSetFile MakeInputDataFromElement(XElement sfEl, Model model, string modelDirPath) {
      IModelDataSetFile result;
      // The name is matched exactly and case-sensitively; any other name reaches the throw below.
      if ("ExternalFile".Equals(sfEl.Name?.ToString() ?? "")) {
         var externalFile = new ExternalDataSetFile { Name = sfEl.Attribute("Filename")!.Value };
         if (sfEl.Attribute("UniqueID") != null) {
            externalFile.UniqueID = sfEl.Attribute("UniqueID").Value;
         }

         // A missing Selected attribute, or text that bool.TryParse rejects such as "yes" or "1",
         // leaves isSelected null, so IsActive becomes false.
         bool? isSelected = null;
         if (sfEl.Attribute("Selected") != null && bool.TryParse(sfEl.Attribute("Selected").Value, out var selected)) {
            isSelected = selected;
         }
         externalFile.IsActive = isSelected ?? false;
         result = externalFile;
      }
      else if ("EntityFile".Equals(sfEl.Name?.ToString() ?? "")) {
         var builtinFile = new BuiltinDataSetFile { Name = sfEl.Attribute("Name")!.Value };
         if (sfEl.Attribute("UniqueID") != null) {
            builtinFile.UniqueID = sfEl.Attribute("UniqueID").Value;
         }

         bool? isSelected = null;
         if (sfEl.Attribute("Selected") != null && bool.TryParse(sfEl.Attribute("Selected").Value, out var selected)) {
            isSelected = selected;
         }
         builtinFile.IsActive = isSelected ?? false;

         // Data is created before the file lookup, so a built-in file with no data file on disk
         // still carries an empty BuiltinData.
         builtinFile.Data = new BuiltinData(builtinFile.Name, model);

         // For modelDirPath "C:\m" and Name "Set1", this gives "C:\m\<DATA_DIRNAME>\Set1.xml". The
         // old directory is tried only when this file is missing, and if neither file exists no
         // data is read.
         var dataFn = $"{modelDirPath}\\{ModelSerializer.DATA_DIRNAME}\\{builtinFile.Name}.xml";
         if (!File.Exists(dataFn)) {
            dataFn = $"{modelDirPath}\\{ModelSerializer.OLD_DATA_DIRNAME}\\{builtinFile.Name}.xml";
         }

         if (File.Exists(dataFn)) {
            var xDoc = XElement.Load(dataFn);
            // Only direct children of the root are checked. A file with no EntityType children is
            // passed to ReadData by path, and all others are parsed below.
            if (!xDoc.Elements("EntityType").Any()) {
               builtinFile.Data.ReadData(dataFn);
            }
            else {
               foreach (var et in xDoc.Elements("EntityType")) {
                  // When the model lookup gives null for a name, that entity type and all its
                  // Entity elements are skipped.
                  var vetype = model.EntityTypeByName(et.Attribute(Names.Name_At).Value);
                  if (vetype != null) {
                     var ieType = builtinFile.Data.AddEntityType(vetype);
                     foreach (var ie in et.Elements("Entity")) {
                        var ieT = ieType.AddInputData(ie.Attribute(Names.Name_At).Value);
                        // Each child is a field with name and value attributes. The names time,
                        // enabled and entityname are matched ignoring case and go to dedicated
                        // members, and every other name becomes a column.
                        foreach (var f in ie.Elements()) {
                           if (f.Attribute("name").Value.Equals("time", StringComparison.InvariantCultureIgnoreCase)) {
                              ieT.SetTime(f.Attribute("value").Value);
                           }
                           else if (f.Attribute("name").Value.Equals("enabled", StringComparison.InvariantCultureIgnoreCase)) {
                              // An enabled value that does not parse as bool leaves Enabled
                              // unchanged.
                              if (bool.TryParse(f.Attribute("value").Value, out var b)) {
                                 ieT.Enabled = b;
                              }
                           }
                           else if (f.Attribute("name").Value.Equals("entityname", StringComparison.InvariantCultureIgnoreCase)) {
                              ieT.EntityName = f.Attribute("value").Value;
                           }
                           else if (bool.TryParse(f.Attribute("value").Value, out var b)) {
                              if (!ieType.Columns.Contains(f.Attribute("name").Value)) {
                                 ieType.Columns.Add(f.Attribute("name").Value, typeof(bool));
                              }
                              ieT[f.Attribute("name").Value] = b;
                           }
                           else if (double.TryParse(f.Attribute("value").Value, out var d)) {
                              if (!ieType.Columns.Contains(f.Attribute("name").Value)) {
                                 ieType.Columns.Add(f.Attribute("name").Value, typeof(double));
                              }
                              ieT[f.Attribute("name").Value] = d;
                           }
                           else if (int.TryParse(f.Attribute("value").Value, out var n)) {
                              if (!ieType.Columns.Contains(f.Attribute("name").Value)) {
                                 ieType.Columns.Add(f.Attribute("name").Value, typeof(int));
                              }
                              ieT[f.Attribute("name").Value] = n;
                           }
                           else {
                              if (!ieType.Columns.Contains(f.Attribute("name").Value)) {
                                 ieType.Columns.Add(f.Attribute("name").Value);
                              }
                              ieT[f.Attribute("name").Value] = f.Attribute("value").Value;
                           }
                        }
                     }
                  }
               }
            }
         }
         result = builtinFile;
      }
      else {
         // Unknown element kinds fail the whole load.
         throw new Exception("Don't know how to deserialize this kind of scenario element: " + sfEl.Name);
      }

      return result;
   }

   public static IModelDataFileMapping MakeMappingOfDataSetFile(XElement sfEl, Model model, string modelDirPath) {
      ModelDataFileMapping result = null;
      // Only an element whose parent is named ExternalFile yields a mapping, and it must carry
      // MappingName and MappingID attributes.
      if (sfEl.Parent != null) {
         if ("ExternalFile".Equals(sfEl.Parent.Name?.ToString() ?? "")) {
            ModelDataFileMapping mapping = new ModelDataFileMapping();
            mapping.Name = sfEl.Attribute("MappingName").Value;
            mapping.Guid = sfEl.Attribute("MappingID").Value;

            var mapFn = $"{modelDirPath}\\{ModelSerializer.DATA_SOURCE_MAPPINGS_DIRNAME}\\{mapping.Name}.xml";
            if (File.Exists(mapFn)) {
               var mapDoc = XElement.Load(mapFn);
               // A mappings file with IEntityTypeMapping children, or a missing file, leaves the
               // result null.
               if (!mapDoc.Elements("IEntityTypeMapping").Any()) {
                  // ReadData is given the file path, and its description and mappings are assigned
                  // onto the mapping built from the attributes.
                  var vmd = mapping.ReadData(mapFn);
                  mapping.TimeSeriesDataDescription = vmd.TimeSeriesDataDescription;
                  mapping.Mappings = vmd.Mappings;
                  result = mapping;
               }
            }
         }
      }

      return result;
   }
}
