/*
 * Positional record carrying width, height, city and command data, plus metric and scope strings.
 */
using GalveNo.API.Treemap;

namespace GalveNo.API;

public record StartTourRequest(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata, string metric, string scope);
