/*
 * Defines runtime exception classes and a text-file device, each paired with a nested
 * class-reference object that stands in for a metaclass. Each reference has a singleton Instance
 * that stores the described type's handle and, for derived classes, the parent's reference, plus
 * CreateInstance overloads that act as virtual constructors. Static constructors chain, so
 * touching a reference type first initializes its outer class, which in turn initializes the unit
 * class holding AnsiEncoding. TObjectHelper answers TObject-style questions (name, parent,
 * ancestry, method and field lookup, dispatch, Free) by reflection over these references, and
 * TextDeviceFactory forwards its members to it while opening and closing a Text record's streams
 * by mode number.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Borland.Delphi
{
   /// <summary>
   /// Adds nothing to ERuntimeError but constructors and a class reference, so code holding an
   /// ERuntimeErrorClassInfo can create one without naming the type.
   /// </summary>
   [TUnitName("Borland.Delphi.System")]
   public class EDiskFull : ERuntimeError
   { 
      public EDiskFull(){}
   
      public EDiskFull(string message) : base(message){}
   
      public EDiskFull(string message, System.Exception innerException) : base(message, innerException){}
      //class static methods, variables, constants, and properties
      //class static constructor
      static EDiskFull()
      {
         // Forces the unit class's static initialization, so AnsiEncoding is set before this
         // exception is used; RunClassConstructor does nothing when that type is already
         // initialized.
         RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      }

      /// <summary>
      /// Derives from ERuntimeError's reference, so a variable typed as ERuntimeErrorClassInfo can
      /// hold EDiskFullClassInfo.Instance and its virtual CreateInstance calls build EDiskFull
      /// objects.
      /// </summary>
      [System.CLSCompliant(false), ComVisible(false)]
      public new class EDiskFullClassInfo : ERuntimeError.ERuntimeErrorClassInfo
      { 
      //virtual constructors defined in this class
         public static EDiskFullClassInfo Instance = new EDiskFullClassInfo();

      //constructor for metaclasses
         public EDiskFullClassInfo()
         {
            // TObjectHelper.ClassInfo turns this handle back into the Type, so ClassName on this
            // reference gives "EDiskFull".
            FInstanceTypeHandle = typeof(EDiskFull).TypeHandle;
            // Reading ERuntimeErrorClassInfo.Instance initializes that type first, so the link is
            // set here; ClassParent on this reference returns ERuntimeError's, whose own parent
            // stays null.
            FClassParent = ERuntimeError.ERuntimeErrorClassInfo.Instance;
         }
      //static class constructor
         static EDiskFullClassInfo()
         {
            // Runs EDiskFull's static constructor, which then initializes the unit class, so using
            // the reference alone sets up the whole chain; the Instance field initializer runs
            // before this body.
            RuntimeHelpers.RunClassConstructor(typeof(EDiskFull).TypeHandle);
         }

         /// <summary>
         /// Overrides ERuntimeError's virtual slot, so a call through an ERuntimeErrorClassInfo
         /// holding this Instance returns an EDiskFull typed as object, which the caller casts.
         /// </summary>
         public override object CreateInstance()// virtual constructor Create
         {
            object __result;
            __result = new EDiskFull();
            return __result;
         }
   
         public override object CreateInstance(string message)// virtual constructor Create
         {
            object __result;
            __result = new EDiskFull(message);
            return __result;
         }
   
         public override object CreateInstance(string message, System.Exception innerException)// virtual constructor Create
         {
            object __result;
            __result = new EDiskFull(message, innerException);
            return __result;
         }
      }  // class EDiskFullClassInfo

   }

   /// <summary>
   /// Same shape as EDiskFull: a runtime error with only constructors and a class reference whose
   /// parent is ERuntimeError's.
   /// </summary>
   [TUnitName("Borland.Delphi.System")]
   public class EInvalidInput : ERuntimeError
   { 
      public EInvalidInput(){}
   
      public EInvalidInput(string message) : base(message){}
   
      public EInvalidInput(string message, System.Exception innerException) : base(message, innerException){}
      //class static methods, variables, constants, and properties
      //class static constructor
      static EInvalidInput()
      {
         RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      }

      [System.CLSCompliant(false), ComVisible(false)]
      public new class EInvalidInputClassInfo : ERuntimeError.ERuntimeErrorClassInfo
      { 
      //virtual constructors defined in this class
         public static EInvalidInputClassInfo Instance = new EInvalidInputClassInfo();

      //constructor for metaclasses
         public EInvalidInputClassInfo()
         {
            FInstanceTypeHandle = typeof(EInvalidInput).TypeHandle;
            // With this link set, InheritsFrom(EInvalidInputClassInfo.Instance,
            // ERuntimeErrorClassInfo.Instance) is true, through IsSubclassOf.
            FClassParent = ERuntimeError.ERuntimeErrorClassInfo.Instance;
         }
      //static class constructor
         static EInvalidInputClassInfo()
         {
            RuntimeHelpers.RunClassConstructor(typeof(EInvalidInput).TypeHandle);
         }

         public override object CreateInstance()// virtual constructor Create
         {
            object __result;
            __result = new EInvalidInput();
            return __result;
         }
   
         /// <summary>
         /// For example, ERuntimeErrorClassInfo r = EInvalidInputClassInfo.Instance;
         /// r.CreateInstance("x") builds an EInvalidInput with message "x".
         /// </summary>
         public override object CreateInstance(string message)// virtual constructor Create
         {
            object __result;
            __result = new EInvalidInput(message);
            return __result;
         }
   
         public override object CreateInstance(string message, System.Exception innerException)// virtual constructor Create
         {
            object __result;
            __result = new EInvalidInput(message, innerException);
            return __result;
         }
      }  // class EInvalidInputClassInfo

   }

   /// <summary>
   /// Derives straight from System.Exception, not ERuntimeError, so its class reference has no
   /// parent.
   /// </summary>
   [TUnitName("Borland.Delphi.System")]
   public class EClassDelegatorError : System.Exception
   { 
      public EClassDelegatorError(){}
   
      public EClassDelegatorError(string message) : base(message){}
   
      public EClassDelegatorError(string message, System.Exception innerException) : base(message, innerException){}
      //class static methods, variables, constants, and properties
      //class static constructor
      static EClassDelegatorError()
      {
         RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      }

      /// <summary>
      /// Derives from ClassReference directly and leaves FClassParent unset, so ClassParent on it
      /// returns null; its CreateInstance methods start a new virtual slot here instead of
      /// overriding.
      /// </summary>
      [System.CLSCompliant(false), ComVisible(false)]
      public class EClassDelegatorErrorClassInfo : ClassReference
      { 
      //virtual constructors defined in this class
         public static EClassDelegatorErrorClassInfo Instance = new EClassDelegatorErrorClassInfo();

      //constructor for metaclasses
         public EClassDelegatorErrorClassInfo()
         {
            FInstanceTypeHandle = typeof(EClassDelegatorError).TypeHandle;
         }
      //static class constructor
         static EClassDelegatorErrorClassInfo()
         {
            RuntimeHelpers.RunClassConstructor(typeof(EClassDelegatorError).TypeHandle);
         }

         public virtual object CreateInstance()// virtual constructor Create
         {
            object __result;
            __result = new EClassDelegatorError();
            return __result;
         }
   
         public virtual object CreateInstance(string message)// virtual constructor Create
         {
            object __result;
            __result = new EClassDelegatorError(message);
            return __result;
         }
   
         public virtual object CreateInstance(string message, System.Exception innerException)// virtual constructor Create
         {
            object __result;
            __result = new EClassDelegatorError(message, innerException);
            return __result;
         }
      }  // class EClassDelegatorErrorClassInfo

   }

   /// <summary>
   /// Opens and closes a Text record's stream by mode number, and carries the TObject-style
   /// members, which all forward to TObjectHelper.
   /// </summary>
   internal class TextDeviceFactory : ITextDeviceFactory
   { 
      /// <summary>
      /// Returns e, which no step here changes, so the result is 0 on every path; a file that
      /// cannot be opened surfaces as an exception from the StreamReader or StreamWriter
      /// constructor, leaving t.Mode as it was.
      /// </summary>
      public int Open(Text t, ushort Mode)
      {
         int e = 0;
         // The subtraction is done in int, so the test passes for any current mode up to 55219:
         // 55216 gives -1 and passes, while 55220 gives 3 and the call returns 0 with the record
         // unchanged.
         if (t.Mode - 55217 <= 2)
         {
            if (Mode == 55217)
            {
               // Reads with AnsiEncoding unless the file starts with a byte order mark, which the
               // true argument lets take precedence.
               t.Reader = new System.IO.StreamReader(t.Filename, Borland.Delphi.Units.System.AnsiEncoding, true);
               t.Writer = null;
            }
            else
            {
               // 55218 and 55219 both contain every bit of 55218 while 55217 does not, so either
               // larger mode opens a writer; any other mode opens nothing yet still becomes t.Mode
               // below.
               if ((Mode & 55218) == 55218)
               {
                  // Append is true only for 55219, so that mode adds to an existing file and 55218
                  // overwrites it.
                  t.Writer = new System.IO.StreamWriter(t.Filename, Mode == 55219, Borland.Delphi.Units.System.AnsiEncoding);
                  t.Reader = null;
               }
            }
            if (e == 0)
            {
               // Reached only after the stream was created, since an exception above skips it.
               t.Mode = Mode;
            }
         }
         return e;
      }
   
      public int Close(Text t)
      {
         // The casts expect the StreamReader and StreamWriter that Open creates; another
         // TextReader or TextWriter type here throws InvalidCastException.
         if (t.Reader != null)
         {
            ((System.IO.StreamReader)t.Reader).BaseStream.Close();
         }
         if (t.Writer != null)
         {
            ((System.IO.StreamWriter)t.Writer).BaseStream.Close();
         }
         // Clearing both fields and resetting the mode returns the record to the state Open
         // accepts, whatever was open before.
         t.Reader = null;
         t.Writer = null;
         t.Mode = 55216;
         return 0;
      }
   
   
      /// <summary>
      /// TObjectHelper.Free disposes only IDisposable objects; this class is not one, so the call
      /// has no effect.
      /// </summary>
      public void Free()
      {
         TObjectHelper.Free(this);
      }
   
      [return: TAliasType(typeof(ClassReference))]
      public ClassReference ClassType()
      {
         // Finds the nested TextDeviceFactoryClassInfo by name and returns its Instance.
         return TObjectHelper.ClassType(this);
      }
      /// <summary>
      /// A class method: Self is the class reference, e.g.
      /// ClassName(TextDeviceFactoryClassInfo.Instance) returns "TextDeviceFactory".
      /// </summary>
      [TMethod(TClassMethodTable.Virtual)]
      public static string ClassName(TextDeviceFactoryClassInfo Self)
      { 
      //System.Object
         return TObjectHelper.ClassName(Self);
      }
   
      [TMethod(TClassMethodTable.Virtual)]
      public static bool ClassNameIs(TextDeviceFactoryClassInfo Self, [In] string Name)
      { 
      //System.Object
         return TObjectHelper.ClassNameIs(Self, Name);
      }
   
      /// <summary>
      /// This reference never sets FClassParent, so the result is null.
      /// </summary>
      [TMethod(TClassMethodTable.Virtual)]
      [return: TAliasType(typeof(ClassReference))]
      public static ClassReference ClassParent(TextDeviceFactoryClassInfo Self)
      { 
      //System.Object
         return TObjectHelper.ClassParent(Self);
      }
   
      [TMethod(TClassMethodTable.Virtual)]
      public static System.Type ClassInfo(TextDeviceFactoryClassInfo Self)
      { 
      //System.Object
         return TObjectHelper.ClassInfo(Self);
      }
   
      [TMethod(TClassMethodTable.Virtual)]
      public static bool InheritsFrom(TextDeviceFactoryClassInfo Self, ClassReference AClass)
      { 
      //System.Object
         return TObjectHelper.InheritsFrom(Self, AClass);
      }
   
      /// <summary>
      /// Yields a MethodInfo rather than a code address, or null when no method matches.
      /// </summary>
      [TMethod(TClassMethodTable.Virtual)]
      public static System.Reflection.MemberInfo MethodAddress(TextDeviceFactoryClassInfo Self, [In] string AName)
      { 
      //System.Object
         return TObjectHelper.MethodAddress(Self, AName);
      }
   
      [TMethod(TClassMethodTable.Virtual)]
      public static string MethodName(TextDeviceFactoryClassInfo Self, System.Reflection.MemberInfo ACode)
      { 
      //System.Object
         return TObjectHelper.MethodName(Self, ACode);
      }
   
      /// <summary>
      /// Yields the FieldInfo for the named field of this object's type, or null; the match is case
      /// sensitive, unlike MethodAddress.
      /// </summary>
      public object FieldAddress([In] string AName)
      { 
      //System.Object
         return TObjectHelper.FieldAddress(this, AName);
      }
   
      /// <summary>
      /// Message may come back replaced if the type declares a DefaultHandler(ref object); this
      /// class declares none.
      /// </summary>
      public void Dispatch(ref object Message)
      { 
      //System.Object
         TObjectHelper.Dispatch(this, ref Message);
      }
   
      //class static methods, variables, constants, and properties
      //class static constructor
      static TextDeviceFactory()
      {
         RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      }

      /// <summary>
      /// Protected internal, yet ClassType still finds it because TObjectHelper searches nested
      /// types with NonPublic.
      /// </summary>
      [System.CLSCompliant(false), ComVisible(false)]
      protected internal class TextDeviceFactoryClassInfo : ClassReference
      { 
      //virtual constructors defined in this class
         public static TextDeviceFactoryClassInfo Instance = new TextDeviceFactoryClassInfo();

      //constructor for metaclasses
         public TextDeviceFactoryClassInfo()
         {
            FInstanceTypeHandle = typeof(TextDeviceFactory).TypeHandle;
         }
      //static class constructor
         static TextDeviceFactoryClassInfo()
         {
            RuntimeHelpers.RunClassConstructor(typeof(TextDeviceFactory).TypeHandle);
         }

         public virtual object CreateInstance()// virtual constructor Create
         {
            object __result;
            __result = new TextDeviceFactory();
            return __result;
         }
      }  // class TextDeviceFactoryClassInfo

   }

   /// <summary>
   /// Base of EDiskFull and EInvalidInput; its class reference is the parent their references link
   /// to.
   /// </summary>
   [TUnitName("Borland.Delphi.System")]
   public class ERuntimeError : System.Exception
   { 
      public ERuntimeError(){}
   
      public ERuntimeError(string message) : base(message){}
   
      public ERuntimeError(string message, System.Exception innerException) : base(message, innerException){}
      //class static methods, variables, constants, and properties
      //class static constructor
      static ERuntimeError()
      {
         RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      }

      /// <summary>
      /// Its parent link is unset, so walking ClassParent from a derived reference ends here with
      /// null; the CreateInstance methods are virtual so derived references can override them.
      /// </summary>
      [System.CLSCompliant(false), ComVisible(false)]
      public class ERuntimeErrorClassInfo : ClassReference
      { 
      //virtual constructors defined in this class
         public static ERuntimeErrorClassInfo Instance = new ERuntimeErrorClassInfo();

      //constructor for metaclasses
         public ERuntimeErrorClassInfo()
         {
            FInstanceTypeHandle = typeof(ERuntimeError).TypeHandle;
         }
      //static class constructor
         static ERuntimeErrorClassInfo()
         {
            RuntimeHelpers.RunClassConstructor(typeof(ERuntimeError).TypeHandle);
         }

         public virtual object CreateInstance()// virtual constructor Create
         {
            object __result;
            __result = new ERuntimeError();
            return __result;
         }
   
         public virtual object CreateInstance(string message)// virtual constructor Create
         {
            object __result;
            __result = new ERuntimeError(message);
            return __result;
         }
   
         public virtual object CreateInstance(string message, System.Exception innerException)// virtual constructor Create
         {
            object __result;
            __result = new ERuntimeError(message, innerException);
            return __result;
         }
      }  // class ERuntimeErrorClassInfo

   }

   //The name of the Delphi unit that declares the class.
   [System.AttributeUsage(System.AttributeTargets.Class)]
   public class TUnitNameAttribute : System.Attribute
   {
      public string UnitName;

      public TUnitNameAttribute(string UnitName)
      {
         this.UnitName = UnitName;
      }
   }

   //The Delphi type that a .NET type stands for.
   public class TAliasTypeAttribute : System.Attribute
   {
      /// <summary>
      /// Marks, for example, ClassType's return value as a ClassReference.
      /// </summary>
      public System.Type AliasType;

      public TAliasTypeAttribute(System.Type AliasType)
      {
         this.AliasType = AliasType;
      }
   }

   public enum TClassMethodTable
   {
      /// <summary>
      /// The only member; every TMethod attribute here passes it.
      /// </summary>
      Virtual
   }

   //A class method: its first parameter, Self, is the class reference.
   [System.AttributeUsage(System.AttributeTargets.Method)]
   public class TMethodAttribute : System.Attribute
   {
      public TClassMethodTable MethodTable;

      public TMethodAttribute(TClassMethodTable MethodTable)
      {
         this.MethodTable = MethodTable;
      }
   }

   //The class reference (metaclass): the class it refers to, and its parent's class reference.
   public class ClassReference
   {
      /// <summary>
      /// Set by each class reference's constructor; TObjectHelper.ClassInfo converts it back to the
      /// Type.
      /// </summary>
      protected internal System.RuntimeTypeHandle FInstanceTypeHandle;
      /// <summary>
      /// Left null by references that derive from ClassReference directly.
      /// </summary>
      protected internal ClassReference FClassParent;
   }

   //The text file record.
   public class Text
   {
      public string Filename;
      /// <summary>
      /// Open stores the requested mode here and Close sets 55216.
      /// </summary>
      public ushort Mode;
      /// <summary>
      /// After Open with 55217, 55218 or 55219 only one of Reader and Writer is non-null; Close
      /// clears both.
      /// </summary>
      public System.IO.TextReader Reader;
      public System.IO.TextWriter Writer;
   }

   public interface ITextDeviceFactory
   {
      int Open(Text t, ushort Mode);
      int Close(Text t);
   }

   //The TObject members, for the classes that forward to them.
   public class TObjectHelper
   {
      /// <summary>
      /// Includes nonpublic and static members, which ClassType needs to reach protected internal
      /// reference types and which lets MethodAddress and FieldAddress see private members.
      /// </summary>
      private const System.Reflection.BindingFlags AllMembers = System.Reflection.BindingFlags.Public
         | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;

      /// <summary>
      /// Relies on each type nesting its reference as Name + "ClassInfo" with a public static
      /// Instance field; for a type without one, GetNestedType returns null and the next line
      /// throws NullReferenceException.
      /// </summary>
      public static ClassReference ClassType(object Self)
      {
         System.Type ClassInfoType = Self.GetType().GetNestedType(Self.GetType().Name + "ClassInfo", AllMembers);
         return (ClassReference)ClassInfoType.GetField("Instance").GetValue(null);
      }

      /// <summary>
      /// Type.Name carries no namespace, so the result is "EDiskFull", not a qualified name.
      /// </summary>
      public static string ClassName(ClassReference cls)
      {
         return TObjectHelper.ClassInfo(cls).Name;
      }

      public static bool ClassNameIs(ClassReference cls, string Name)
      {
         // Ignores case, so ClassNameIs(EDiskFullClassInfo.Instance, "ediskfull") is true.
         return string.Compare(TObjectHelper.ClassName(cls), Name, true) == 0;
      }

      public static ClassReference ClassParent(ClassReference cls)
      {
         // The stored link, not the .NET base type: null for any reference whose constructor does
         // not set it.
         return cls.FClassParent;
      }

      public static System.Type ClassInfo(ClassReference cls)
      {
         return System.Type.GetTypeFromHandle(cls.FInstanceTypeHandle);
      }

      /// <summary>
      /// Compares the described types, not the parent links: a class inherits from itself and from
      /// any .NET ancestor, so EDiskFull against ERuntimeError is true and the reverse is false.
      /// </summary>
      public static bool InheritsFrom(ClassReference cls, ClassReference AClass)
      {
         System.Type Ancestor = TObjectHelper.ClassInfo(AClass);
         return TObjectHelper.ClassInfo(cls) == Ancestor || TObjectHelper.ClassInfo(cls).IsSubclassOf(Ancestor);
      }

      /// <summary>
      /// With overloads sharing a name, the first match in GetMethods order wins; null when none
      /// matches.
      /// </summary>
      public static System.Reflection.MemberInfo MethodAddress(ClassReference cls, string AName)
      {
      //Delphi names are not case sensitive.
         return System.Array.Find(TObjectHelper.ClassInfo(cls).GetMethods(AllMembers), m => string.Compare(m.Name, AName, true) == 0);
      }

      public static string MethodName(ClassReference cls, System.Reflection.MemberInfo ACode)
      {
         // A null member gives an empty string instead of throwing.
         return ACode == null ? "" : ACode.Name;
      }

      public static object FieldAddress(object Self, string AName)
      {
         return Self.GetType().GetField(AName, AllMembers);
      }

      public static void Dispatch(object Self, ref object Message)
      {
      //A class without a DefaultHandler ignores the message, as TObject's does.
         System.Reflection.MethodInfo Handler = Self.GetType().GetMethod("DefaultHandler", AllMembers, null,
            new System.Type[] { typeof(object).MakeByRefType() }, null);
         if (Handler != null)
         {
            // Reflection writes the ref parameter's final value back into the argument array, so
            // copying Args[0] out lets the handler replace the message.
            object[] Args = new object[] { Message };
            Handler.Invoke(Self, Args);
            Message = Args[0];
         }
      }

      public static void Free(object Self)
      {
         // Objects that are not IDisposable are left alone.
         if (Self is System.IDisposable)
         {
            ((System.IDisposable)Self).Dispose();
         }
      }
   }
}

namespace Borland.Delphi.Units
{
   //The unit Borland.Delphi.System's class: its variables.
   public class System
   {
      /// <summary>
      /// Encoding.Default, the platform default encoding, used by TextDeviceFactory.Open for
      /// reading and writing; the static constructors above run this initializer before the classes
      /// are used.
      /// </summary>
      public static global::System.Text.Encoding AnsiEncoding = global::System.Text.Encoding.Default;
   }
}
