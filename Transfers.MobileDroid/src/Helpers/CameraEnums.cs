namespace Transfers.MobileDroid.Helpers
{
    /// <summary>
    /// What failed on the camera screen; the values start at 1, since an ErrorType of 0 reads as success.
    /// </summary>
    public enum CameraErrorType
    {
        CameraActivityError = 1,
        CameraOpenError,
        PreviewIoError,
        PreviewSizeError,
        CaptureError,
        StorageError,
        Wtf
    }

    public enum LayoutMode
    {
        Fit
    }

    public enum CameraManualButtonMode
    {
        Transfers,
        VehicleAudit
    }
}
