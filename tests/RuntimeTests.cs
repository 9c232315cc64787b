/*
 * Exercises the Borland.Delphi runtime classes directly. Each ...ClassInfo.Instance singleton
 * works as a class reference: it creates exceptions and reports its parent class.
 * TextDeviceFactory opens and closes a Text file according to a numeric mode, and the test traces
 * how Mode, Writer and Reader change. The TObject-style members are checked for class names,
 * inheritance and lookups of methods and fields. The static AnsiEncoding is swapped and then
 * restored in finally, because it is process-wide state.
 */
using System;
using System.IO;
using Borland.Delphi;
using Xunit;

namespace DataGridEdit.Tests
{
   public class RuntimeTests
   {
      //Exceptions made through their class references.
      [Fact]
      public void ExceptionsAreMadeByClassReference()
      {
         Exception Inner = new Exception("inner");
         // CreateInstance takes a message and an inner exception, only a message, or nothing.
         object DiskFull = EDiskFull.EDiskFullClassInfo.Instance.CreateInstance("disk full", Inner);
         object InvalidInput = EInvalidInput.EInvalidInputClassInfo.Instance.CreateInstance("bad input");
         object Delegator = EClassDelegatorError.EClassDelegatorErrorClassInfo.Instance.CreateInstance();
         Assert.IsType<EDiskFull>(DiskFull);
         Assert.Equal("disk full", ((Exception)DiskFull).Message);
         Assert.Same(Inner, ((Exception)DiskFull).InnerException);
         Assert.IsType<EInvalidInput>(InvalidInput);
         Assert.Equal("bad input", ((Exception)InvalidInput).Message);
         Assert.IsType<EClassDelegatorError>(Delegator);
         Assert.IsType<EClassDelegatorError>(EClassDelegatorError.EClassDelegatorErrorClassInfo.Instance.CreateInstance("m", Inner));
         // Both exception classes report the same ERuntimeError class-info singleton as their
         // parent.
         Assert.Same(ERuntimeError.ERuntimeErrorClassInfo.Instance, TObjectHelper.ClassParent(EDiskFull.EDiskFullClassInfo.Instance));
         Assert.Same(ERuntimeError.ERuntimeErrorClassInfo.Instance, TObjectHelper.ClassParent(EInvalidInput.EInvalidInputClassInfo.Instance));
      }

      //A text file written, read back and appended to.
      [Fact]
      public void TextDeviceWritesReadsAndAppends()
      {
         TextDeviceFactory Factory = new TextDeviceFactory();
         Text t = new Text();
         t.Filename = Path.GetTempFileName();
         // A successful Open returns 0 and stores the mode it was given in Mode.
         Assert.Equal(0, Factory.Open(t, 55218));
         Assert.Equal(55218, t.Mode);
         t.Writer.Write("one");
         t.Writer.Flush();
         Factory.Close(t);
         // Closing after the write leaves Mode at 55216 and clears Writer.
         Assert.Equal(55216, t.Mode);
         Assert.Null(t.Writer);
         // Opening with 55219 keeps the earlier text, so the file ends up holding "onetwo".
         Factory.Open(t, 55219);
         t.Writer.Write("two");
         t.Writer.Flush();
         Factory.Close(t);
         // With 55217, only Reader is set.
         Factory.Open(t, 55217);
         Assert.Equal(55217, t.Mode);
         Assert.Null(t.Writer);
         Assert.Equal("onetwo", t.Reader.ReadToEnd());
         Factory.Close(t);
         Assert.Null(t.Reader);
         //Text outside ASCII reads back as written, on a machine whose ANSI code page is Latin-1.
         System.Text.Encoding Ansi = Borland.Delphi.Units.System.AnsiEncoding;
         Borland.Delphi.Units.System.AnsiEncoding = System.Text.Encoding.GetEncoding(28591);
         try
         {
            Factory.Open(t, 55218);
            t.Writer.Write("café");
            t.Writer.Flush();
            Factory.Close(t);
            Factory.Open(t, 55217);
            // The é survives only because the same single-byte encoding is used both to write and
            // to read.
            Assert.Equal("café", t.Reader.ReadToEnd());
            Factory.Close(t);
         }
         finally
         {
            Borland.Delphi.Units.System.AnsiEncoding = Ansi;
         }
         File.Delete(t.Filename);
      }

      //The TObject members answer from the real classes.
      [Fact]
      public void ClassInformationComesFromTheClasses()
      {
         TextDeviceFactory Factory = new TextDeviceFactory();
         TextDeviceFactory.TextDeviceFactoryClassInfo Cls = TextDeviceFactory.TextDeviceFactoryClassInfo.Instance;
         Assert.Same(Cls, Factory.ClassType());
         Assert.Equal("TextDeviceFactory", TextDeviceFactory.ClassName(Cls));
         // ClassNameIs ignores case but requires the whole name, so "Text" does not match.
         Assert.True(TextDeviceFactory.ClassNameIs(Cls, "textdevicefactory"));
         Assert.False(TextDeviceFactory.ClassNameIs(Cls, "Text"));
         Assert.Equal(typeof(TextDeviceFactory), TextDeviceFactory.ClassInfo(Cls));
         // TextDeviceFactory has no parent class reference, but InheritsFrom still counts a class
         // as inheriting from itself.
         Assert.Null(TextDeviceFactory.ClassParent(Cls));
         Assert.True(TextDeviceFactory.InheritsFrom(Cls, Cls));
         Assert.False(TextDeviceFactory.InheritsFrom(Cls, EDiskFull.EDiskFullClassInfo.Instance));
         Assert.True(TObjectHelper.InheritsFrom(EDiskFull.EDiskFullClassInfo.Instance, ERuntimeError.ERuntimeErrorClassInfo.Instance));
         Assert.False(TObjectHelper.InheritsFrom(ERuntimeError.ERuntimeErrorClassInfo.Instance, EDiskFull.EDiskFullClassInfo.Instance));
         // The method lookup ignores case, and MethodName returns the declared spelling. An
         // unknown name gives null, and a null member gives "".
         System.Reflection.MemberInfo Open = TextDeviceFactory.MethodAddress(Cls, "OPEN");
         Assert.Equal("Open", TextDeviceFactory.MethodName(Cls, Open));
         Assert.Null(TextDeviceFactory.MethodAddress(Cls, "NoSuchMethod"));
         Assert.Equal("", TextDeviceFactory.MethodName(Cls, null));
         Assert.Null(Factory.FieldAddress("NoSuchField"));
         object Message = "message";
         // A message that the class does not handle leaves the value unchanged.
         Factory.Dispatch(ref Message);
         Assert.Equal("message", Message);
      }
   }
}
