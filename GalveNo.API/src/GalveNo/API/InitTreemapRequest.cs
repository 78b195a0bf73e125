/*
 * Positional record carrying an id, node id, width, height and city data.
 */
using GalveNo.API.Treemap;

namespace GalveNo.API;

public record InitTreemapRequest(int id, int nodeId, int width, int height, CityData cityData);
