/*
 * Positional record carrying a treemap id, detail level, width, height and city data.
 */
using GalveNo.API.Treemap;

namespace GalveNo.API;
public record DoUpdateTreemapLevelRequest(int id, string detailLevel, int width, int height, CityData cityData);
