// Called by S3Get when a download ends: the HTTP status (or the error), the text and the Last-Modified date.
public delegate void S3Callback(string status, string text, string lastModified);
