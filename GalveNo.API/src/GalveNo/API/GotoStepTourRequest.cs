/*
 * Positional record bundling a tour id, step number, width, height, city and command data.
 */
using GalveNo.API.Treemap;

namespace GalveNo.API;

public record GotoStepTourRequest(int id, int step, int width, int height, CityData cityData, CityCommandsData cityCommandsdata);
