/*
 * Kinds of design issue a component can be flagged with, numbered implicitly from
 * OverLoadedComponent 0 to HighTransitiveInfluence 13.
 */
namespace GalveNo.GUI.Components;

public enum DesignIssueType
{
    OverLoadedComponent,
    HighlyUnstable,
    HighlyRigid,
    BottleneckNode,
    CyclicDependency,
    HubComponent,
    DeadCodeCandidate,
    ShotgunRisk,
    CriticalNode,
    OrphanComponent,
    LowCohesion,
    HighInstabilityHighCoupling,
    HighLowInstabilityHighCoupling,
    HighTransitiveInfluence
}
