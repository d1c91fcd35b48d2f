/*
 * Win calculation modes for a machine: by lines, by ways or by matching any symbols.
 */
namespace MelriRia {
    public enum CalculationType {
        LINES, WAYS, MATCH_ANY 
    }
}
