/*
 * Simulates a decaying scroll. Reset sets the start position, the velocity per millisecond and the
 * decay factor. Each Step moves by velocity times the milliseconds elapsed, then slows the
 * velocity, and returns false once it stops.
 */
using System;

namespace Renderer.Core {
  internal struct ScrollData {
    private float dx, dy;
    private float x;
    private float y;
    private float accel;
    private int lastTick;

    public int X { get { return (int)x; } }

    public int Y { get { return (int)y; } }

    public bool IsRunning { get; private set; }

    public void Reset(int x, int y, float dx, float dy) {
      this.dx = dx;
      this.dy = dy;
      this.x = x;
      this.y = y;
      accel = 1f;
      lastTick = Environment.TickCount;
    }

    public bool Step() {
      var newTime = Environment.TickCount;
      var timeElapsed = newTime - lastTick;
      lastTick = newTime;

      // The velocity is in units per millisecond of TickCount.
      this.x += this.dx * timeElapsed;
      this.y += this.dy * timeElapsed;
      this.dx *= this.accel;
      this.dy *= this.accel;
      // The decay factor drops by 0.001 per step: the first step keeps the full velocity and the
      // second keeps 0.999 of it. The factor reaches zero after about 1000 steps unless the speed
      // falls below 0.005 first.
      this.accel -= 0.001f;
      if (accel <= 0f || (Math.Abs(dx) <= 0.005f && Math.Abs(dy) <= 0.005f)) {
        accel = 0f;
        return false;
      }
      return true;
    }
  }
}
