/*
 * A per-frame timing sample of four doubles, held in IProfilerService.FrameBuffer.
 */
namespace SRDebugger.Services
{
    public struct ProfilerFrame
    {
        public double FrameTime;
        public double OtherTime;
        public double RenderTime;
        public double UpdateTime;
    }
}
