/*
 * XmlSerializer model in which a Queries root element holds repeated Query elements.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text.Json;
using System.Xml.Serialization;
using GalveNo.API;

namespace GalveNo.GUI.Settings;

[XmlRoot("Queries")]
public class RuleFileQueries
{
    /// <summary>
    /// Query elements sit directly under the root with no wrapper, and the list starts empty, so a
    /// root without Query children still gives an empty list.
    /// </summary>
    [XmlElement("Query")]
    public List<Query> Items { get; set; } = new List<Query>();

}
