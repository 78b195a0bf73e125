/*
 * Positional record of graph request values; its generated equality compares addedNodes by
 * reference, not by set contents.
 */
using System.Collections.Generic;

namespace GalveNo.API;
public record UpdateGraphInsideElementRequest(int idGraph, int currentNode, HashSet<int> addedNodes, bool isMetricsVisible, bool isThirdPartyVisible, bool isNewState, int elementCenter, int maxNodes);
