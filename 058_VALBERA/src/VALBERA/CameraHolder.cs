/*
 * Keeps at most one current camera, built by the supplied factory and started asynchronously. A
 * camera is disposed when its start fails, reports a problem, or is superseded by Stop or a newer
 * Open while it is starting.
 */
using System;
using System.Threading.Tasks;

namespace Valbera;

internal readonly record struct CameraOpened<T>(
    T Camera,
    CameraProblem? Problem)
    where T : class, IScanCamera;

internal sealed class CameraHolder<T>
    where T : class, IScanCamera
{
    private readonly Func<T> make;
    private T? current;

    public CameraHolder(Func<T> make)
    {
        this.make = make;
    }

    public bool Active => this.current is not null;

    public async Task<CameraOpened<T>> Open()
    {
        T camera = this.make();
        // Stored before the await, so a Stop or another Open during startup replaces it.
        this.current = camera;
        CameraProblem? problem;
        try
        {
            problem = await camera.Start();
        }
        catch
        {
            if (ReferenceEquals(this.current, camera)) this.current = null;
            camera.Dispose();
            throw;
        }
        // Superseded while starting: the camera is disposed and the default result has a null
        // Camera and a null Problem.
        if (!ReferenceEquals(this.current, camera))
        {
            camera.Dispose();
            return default;
        }
        if (problem is not null)
        {
            this.current = null;
            camera.Dispose();
            // On a start problem, Camera is null and only Problem is meaningful.
            return new CameraOpened<T>(null!, problem);
        }
        return new CameraOpened<T>(camera, null);
    }

    public void Stop()
    {
        // With no current camera this is null, and the Dispose call is skipped.
        T stopping = this.current!;
        this.current = null;
        stopping?.Dispose();
    }
}
