/*
 * Three AI priority levels with implicit values: High 0, Medium 1, Low 2.
 */
namespace GalveNo.GUI;

public enum AIPriority
{
    High,
    Medium,
    Low
}
