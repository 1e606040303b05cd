/*
 * Exception for BZip2 errors; its constructors forward the message and inner exception to the Zip
 * base exception.
 */
using System;

namespace SelreFen.IO.BZip2 {
  public class BZip2Exception : SelreFen.IO.Zip.SharpZipBaseException {
    public BZip2Exception() {}
   
    public BZip2Exception(string message) : base(message) {}
     
    public BZip2Exception(string message, Exception exception) : base(message, exception) {}
  }
}
