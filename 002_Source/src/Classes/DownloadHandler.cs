/*
 * Downloads one URL to a file and reports the outcome to a DownloadHandlerDelegate. initWithURL
 * stores the request data and starts the connection at once. The connection then calls back with
 * the response, the data chunks, and either finish or failure. A 404 cancels early, finishing
 * writes the buffered bytes to savePath_, and each end path tears the connection down before
 * notifying the delegate.
 */
using System;
using drarinia.CocosSharp;

    public class DownloadHandler : NSObject, NSURLConnectionDataDelegate, NSURLConnectionDelegate
    {
        protected DownloadHandlerDelegate delegate_;

        protected NSURLConnection connection_;
        protected NSURL requestURL_;

        protected string savePath_;

        protected NSMutableData receivedData_;

        public virtual System.Object initWithURL(NSURL url, string savePath, DownloadHandlerDelegate del)
        {
            base.init();

            if (this != null)
            {
                delegate_ = del;
                connection_ = null;
                requestURL_ = url;
                savePath_ = savePath;
                receivedData_ = null;

                startConnection();
            }

            return this;
        }

        public void startConnection()
        {
            // Cancels any connection in progress, so a handler keeps at most one.
            if (connection_ != null)
            {
                connection_.cancel();
            }
            connection_ = null;

            NSURLRequest request = new NSURLRequest().initWithURL(requestURL_);
            connection_ = new NSURLConnection().initWithRequest(request, this);
        }

        public void closeConnection()
        {
            receivedData_ = null;
            connection_.cancel();
            connection_ = null;
        }

        public void connection(NSURLConnection c, NSURLResponse response)
        {
            // Test if the data exists and if it requires a connection at all.
            // If the page doesn't exist then the data will still be downloaded.
            if (ObjectRTTID.respondsToSelector(response, new SEL("statusCode")))
            {
                // Only responses that answer statusCode are treated as HTTP. A 404 ends the
                // download with downloadFailed(404); any other code falls through and buffering
                // starts.
                int statusCode = ((NSHTTPURLResponse)response).statusCode();

                if (statusCode == 404)
                {
                    closeConnection();

                    if (delegate_ != null)
                    {
                        delegate_.downloadFailed(statusCode);
                    }

                    return;
                }
            }

            // A new buffer is made each time a response arrives, so the data that follows is
            // appended to an empty buffer.
            receivedData_ = NSMutableData.data();
        }

        public void connection(NSURLConnection connection, NSData d)
        {
            receivedData_.appendData(d);
        }

        public void connectionDidFinishLoading(NSURLConnection c)
        {
            NSError error = null;
            // The atomic option writes through a temporary file, so a failed write leaves no
            // partial file at savePath_.
            bool writeSuccessful = receivedData_.writeToFile(savePath_, NSDataWriting.NSDataWritingAtomic, ref error);

            // Closing before notifying drops the buffer; the delegate receives only the path.
            closeConnection();

            if (writeSuccessful)
            {
                if (delegate_ != null)
                {
                    delegate_.didDowloadDataToPath(savePath_);
                }
            }
            else
            {
                if (delegate_ != null)
                {
                    delegate_.writeFileFailed();
                }
            }
        }

        public void connection(NSURLConnection c, NSError error)
        {
            closeConnection();

            if (delegate_ != null)
            {
                delegate_.connectionFailed();
            }
        }

        public override void dealloc()
        {
            savePath_ = null;
            receivedData_ = null;
            connection_ = null;
            requestURL_ = null;
        }
    }
