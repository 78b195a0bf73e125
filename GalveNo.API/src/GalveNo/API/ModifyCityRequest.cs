/*
 * Positional record carrying a city's id, width, height, city data and command data.
 */
using GalveNo.API.Treemap;

namespace GalveNo.API;

public record ModifyCityRequest(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata);
