// Stand-in for the engine's internal wiring between areas (engine not available here): per-frame hooks that areas implement.
namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void PhysicsStep();
        static partial void AnimatorStep();
        static partial void ResetAnim();
        static partial void ResetUI();
        static partial void ResetWorld();
        internal static void RunPhysicsStep() { PhysicsStep(); }
        internal static void RunAnimatorStep() { AnimatorStep(); }
        internal static void ResetAreas() { ResetAnim(); ResetUI(); ResetWorld(); }
    }
}
