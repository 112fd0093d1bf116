/*
 * Parser error exception whose ToString returns just the message text.
 */
using System;

class ParserException : ApplicationException {
  public ParserException(string str) : base(str) {}

  public override string ToString() {
    return Message;
  }
}
