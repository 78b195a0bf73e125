/*
 * Positional record pairing a city id and node id with width, height and city data.
 */
using GalveNo.API.Treemap;

namespace GalveNo.API;
public record ResetMetricViewRequest(int id, int nodeId, int width, int height, CityData cityData);
