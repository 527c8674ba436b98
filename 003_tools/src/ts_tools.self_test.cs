/*
 * Runs a self-test that calls many `ts_tools` helpers with fixed inputs and throws an Exception
 * naming the first check whose result differs from the expected value. The same class also holds
 * several other helpers: array and assembly utilities, 3D unit vectors, a keyed factory list,
 * wrappers that keep GDI+ brushes, pens and fonts in step with their value, and a text attribute
 * record. The largest part is a LINQ provider over an in-memory sequence. `Query<T>` stores a
 * provider and an expression, and enumerating it hands the expression to the provider's `Execute`.
 * `to_my_provider<T>` then swaps the query root for the stored sequence, rewrites string
 * comparisons and orderings to case-insensitive helpers through a shared static interceptor,
 * compiles the result and runs it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media.Media3D;

using ns_tools;

namespace ns_tools
{
  public static partial class ts_tools
  {
    public static void self_test()
    {
      nop();

      // test step_range
      {
        // The expected strings fix the visiting order. For bounds 1 and 3, a step of 1 yields
        // "123" and a step of -1 yields "321", so the sign of the step picks the direction while
        // the bounds stay the same.
        var s = "";
        step_range(1, 3, 1, x => s += x.ToString());

        if (s != "123")
          throw new Exception("step_range 1..3");

        s = "";
        step_range(1, 3, -1, x => s += x.ToString());

        if (s != "321")
          throw new Exception("step_range reverse 1..3");
      }

      // test substring
      {
        // The expectations show that the count is clipped at the end of the string: ("123",0,4)
        // gives "123". A start past the end gives an empty string instead of throwing.
        var s = substring("123", 0, 2);

        if (s != "12")
          throw new Exception("substring(0,4)=" + s);

        s = substring("123", 1, 1);

        if (s != "2")
          throw new Exception("substring(1,2)=" + s);

        s = substring("123", 0, 4);

        if (s != "123")
          throw new Exception("substring(0,4)=" + s);

        s = substring("123", 4, 4);

        if (s != "")
          throw new Exception("substring(4,4)=" + s);
      }

      { // test {up_lo}str
        // The expectations show that only letter case changes: mixed input "AbCd" must come back
        // as all upper or all lower case.
        var s = upstr("AbCd");
        
        if (s != "ABCD")
          throw new Exception("\"AbCd\".upstr()=" + s);

        s = lostr("AbCd");

        if (s != "abcd")
          throw new Exception("\"AbCd\".lostr()=" + s);
      }

      { // test equal_su
        // The comparison ignores case, so "AbCd" equals "abcd", but length still counts: a string
        // and a longer one that starts with it are unequal in either order.
        if (!equal_su("AbCd", "abcd"))
          throw new Exception("!equal_su(\"AbCd\", \"abcd\")");

        if (equal_su("AbCd", "AbCde"))
          throw new Exception("!equal_su(\"AbCd\", \"AbCde\")");

        if (equal_su("AbCde", "AbCd"))
          throw new Exception("!equal_su(\"AbCde\", \"AbCd\")");
      }

      { // test {add,strip}_quotes
        // The expectations show that add_quotes wraps the text in double quotes and doubles each
        // inner quote, so one quote becomes four quote characters. The strip_quotes checks below
        // require an exact round trip for the empty, plain, single-quote and already-quoted cases.
        var s = add_quotes("");
        
        if (s != "\"\"")
          throw new Exception("add_quotes(\"\")=" + s);

        s = add_quotes("AbCd");

        if (s != "\"AbCd\"")
          throw new Exception("add_quotes(\"AbCd\")=" + s);
        
        s = add_quotes("\"");
        
        if (s != "\"\"\"\"")
          throw new Exception("add_quotes(\"\\\"\")=" + s);

        s = add_quotes("\"AbCd\"");
        
        if (s != "\"\"\"AbCd\"\"\"")
          throw new Exception("add_quotes(\"\\\"AbCd\\\"\")=" + s);

        s = strip_quotes(add_quotes(""));

        if (s != "")
          throw new Exception("strip_quotes(add_quotes(\"\"))=" + s);

        s = strip_quotes(add_quotes("AbCd"));

        if (s != "AbCd")
          throw new Exception("strip_quotes(add_quotes(\"AbCd\"))=" + s);

        s = strip_quotes(add_quotes("\""));

        if (s != "\"")
          throw new Exception("strip_quotes(add_quotes(\"\\\"\"))=" + s);

        s = strip_quotes(add_quotes("\"AbCd\""));

        if (s != "\"AbCd\"")
          throw new Exception("strip_quotes(add_quotes(\"\\\"AbCd\\\"\"))=" + s);
      }

      { // test is_in
        // Membership is tested once for a value that is absent (0) and once for one that is
        // present (2).
        var a = new int[] { 1, 2 };

        if (is_in(0, a))
          throw new Exception("is_in(0,{1,2})");

        if (!is_in(2, a))
          throw new Exception("!is_in(2,{1,2})");
      }

      { // test q2i
        // The checks pin the mapping false -> 0 and true -> 1.
        var i = q2i(false);
        if (i != 0)
          throw new Exception("q2i(false)=" + i);

        i = q2i(true);
        if (i != 1)
          throw new Exception("q2i(true)=" + i);
      }

      { // test s2q
        // The expected results are false for "0", "N" and "n", and true for "1", "Y", "y", "J",
        // "j" and "2".
        if (s2q("0"))
          throw new Exception("s2q(\"0\")");

        if (s2q("N"))
          throw new Exception("s2q(\"N\")");

        if (s2q("n"))
          throw new Exception("s2q(\"n\")");

        if (!s2q("1"))
          throw new Exception("!s2q(\"1\")");

        if (!s2q("Y"))
          throw new Exception("!s2q(\"Y\")");

        if (!s2q("y"))
          throw new Exception("!s2q(\"y\")");

        if (!s2q("J"))
          throw new Exception("!s2q(\"J\")");

        if (!s2q("j"))
          throw new Exception("!s2q(\"j\")");

        if (!s2q("2"))
          throw new Exception("!s2q(\"2\")");
      }

      { // test s2i
        // Blanks around the text and underscores between digits are accepted: " -1_0 " must parse
        // to -10.
        if (s2i("1") != 1)
          throw new Exception("s2i(\"1\")=" + s2i("1"));

        if (s2i(" -1_0 ") != -10)
          throw new Exception("s2i(\" - 1_0 \")=" + s2i(" -1_0 "));
      }

      { // test i2s
        // The expected text "-10000" has no digit-group separators.
        var s = format(-10000);

        if (s != "-10000")
          throw new Exception("i2s(-10000)=" + s);
      }

      { // test s2r
        // The expected results show that '.' and ',' both work as the decimal mark, underscores
        // and surrounding blanks are allowed, and "-9999.25 - 1" must evaluate as arithmetic to
        // -10000.25.
        var d = s2r("-10_000.25");

        if (d != -10000.25)
          throw new Exception("s2r(\"-10_000.25\")=" + d);

        d = s2r(" -10_000,25 ");

        if (d != -10000.25)
          throw new Exception("s2r(\" -10_000,25 \")=" + d);

        d = s2r("-9999.25 - 1");

        if (d != -10000.25)
          throw new Exception("s2r(\"-10_000.25\")=" + d);
      }

      { // test r2s
        // The result must use '.' as the decimal mark and no grouping, giving "-10000.25".
        var s = format(-10000.25);

        if (s != "-10000.25")
          throw new Exception("r2s(-10000.25)=" + s);
      }

      { // test {fold_head,strip_fold_head}(b)
        // strip_fold_head must undo fold_head exactly for plain text.
        var b = "bla";
        var s = strip_fold_head(fold_head(b));

        if (s != b)
          throw new Exception("strip_fold_head(fold_head(" + b + "))=" + s);
      }

      { // is_fold_head
        // A header made from empty text must still be recognised, and plain text must not be.
        var s = "";
        if (!is_fold_head(fold_head(s)))
          throw new Exception("is_fold_head 1");

        s = "bla";
        if (!is_fold_head(fold_head(s)))
          throw new Exception("is_fold_head 2");

        if (is_fold_head("bla"))
          throw new Exception("is_fold_head 3");
      }

      { // is_fold_foot
        // The test accepts the fold_foot constant and a blank-padded literal form, and rejects
        // plain text.
        if (!is_fold_foot(fold_foot))
          throw new Exception("is_fold_foot 1");

        if (!is_fold_foot(" (*@\\\\\\*) "))
          throw new Exception("is_fold_foot 2");

        if (is_fold_foot("bla"))
          throw new Exception("is_fold_foot 3");
      }

      { // test is_in_range0
        // The expectations describe the closed range 0..n: both ends count, -1 and n+1 fall
        // outside, and with n = -1 even 0 is outside.
        if (!is_in_range0( 1, 1))
          throw new Exception("is_in_range0 1");

        if (!is_in_range0( 0, 1))
          throw new Exception("is_in_range0 2");

        if (is_in_range0(-1, 1))
          throw new Exception("is_in_range0 3");

        if (is_in_range0( 2, 1))
          throw new Exception("is_in_range0 4");

        if (is_in_range0(-1, 1))
          throw new Exception("is_in_range0 5");

        if (is_in_range0( 0, -1))
          throw new Exception("is_in_range0 6");
      }

      { // test is_in_range
        // Both bounds are inclusive, and a one-point range (1,1,1) holds its single value.
        if (!is_in_range(1, 1, 1))
          throw new Exception("is_in_range 0");

        if (is_in_range(1, 2, 4))
          throw new Exception("is_in_range 1");

        if (!is_in_range(2, 2, 4))
          throw new Exception("is_in_range 2");

        if (!is_in_range(3, 2, 4))
          throw new Exception("is_in_range 3");

        if (!is_in_range(4, 2, 4))
          throw new Exception("is_in_range 4");

        if (is_in_range(5, 2, 4))
          throw new Exception("is_in_range 5");
      }

      { // test put_in_range0
        // The value is clamped into 0..n, so -1 gives 0 and 3 with n = 2 gives 2.
        if (put_in_range0(-1, 2) != 0)
          throw new Exception("put_in_range0 1");

        if (put_in_range0( 0, 2) != 0)
          throw new Exception("put_in_range0 2");

        if (put_in_range0( 1, 2) != 1)
          throw new Exception("put_in_range0 3");

        if (put_in_range0( 2, 2) != 2)
          throw new Exception("put_in_range0 4");

        if (put_in_range0( 3, 2) != 2)
          throw new Exception("put_in_range0 5");

        // fail_ok turns false only if the call returns normally, so this check passes only when a
        // negative upper bound throws.
        var fail_ok = true;

        try
        {
          put_in_range0(0, -1);
          
          fail_ok = false;
        }
        catch
        {
        }

        if (!fail_ok)
          throw new Exception("put_in_range0 X");
      }

      { // test put_in_range
        // The value is clamped into lo..hi, so 1 gives 2 and 5 gives 4 for the range 2..4.
        if (put_in_range(1, 2, 4) != 2)
          throw new Exception("put_in_range 1");

        if (put_in_range(2, 2, 4) != 2)
          throw new Exception("put_in_range 2");

        if (put_in_range(3, 2, 4) != 3)
          throw new Exception("put_in_range 3");

        if (put_in_range(4, 2, 4) != 4)
          throw new Exception("put_in_range 4");

        if (put_in_range(5, 2, 4) != 4)
          throw new Exception("put_in_range 5");

        // Reversed bounds (lo 4, hi 0) must throw. The flag becomes false only when the call
        // returns normally.
        var fail_ok = true;

        try
        {
          put_in_range(1, 4, 0);
          
          fail_ok = false;
        }
        catch
        {
        }

        if (!fail_ok)
          throw new Exception("put_in_range X");
      }

      { // test max0
        // Each of the int, long and double overloads must map negatives to 0 and leave 0 and
        // positives unchanged.
        if (max0(-3) != 0)
          throw new Exception("max0 1");

        if (max0( 0) != 0)
          throw new Exception("max0 2");

        if (max0( 3) != 3)
          throw new Exception("max0 3");

        if (max0(-3L) != 0)
          throw new Exception("max0 4");

        if (max0( 0L) != 0)
          throw new Exception("max0 5");

        if (max0( 3L) != 3)
          throw new Exception("max0 6");

        if (max0(-3d) != 0)
          throw new Exception("max0 7");

        if (max0( 0d) != 0)
          throw new Exception("max0 8");

        if (max0( 3d) != 3)
          throw new Exception("max0 9");
      }

      { // test pow2
        // Squaring must remove the sign for every overload: -3 gives 9.
        if (pow2(3) != 9)
          throw new Exception("pow2 1");

        if (pow2(-3) != 9)
          throw new Exception("pow2 2");

        if (pow2(3L) != 9L)
          throw new Exception("pow2 3");

        if (pow2(-3L) != 9L)
          throw new Exception("pow2 4");

        if (pow2(3d) != 9d)
          throw new Exception("pow2 5");

        if (pow2(-3d) != 9d)
          throw new Exception("pow2 6");
      }

      { // test iroot2
        // The result is the floor of the square root, so 8 gives 2. For uint.MaxValue the answer
        // is 65535, because 65536² is exactly 2^32 and does not fit. For ulong.MaxValue it is
        // 4294967295 by the same reasoning at 2^64.
        if (iroot2(4u) != 2u)
          throw new Exception("isqrt((uint)(4))");

        if (iroot2(8u) != 2u)
          throw new Exception("isqrt((uint)(8))");

        if (iroot2(9u) != 3u)
          throw new Exception("isqrt((uint)(9))");

        if (iroot2(uint.MaxValue) != 65535u)
          throw new Exception("isqrt(uint.MaxValue)");

        if (iroot2(4ul) != 2u)
          throw new Exception("isqrt((ulong)(4))");

        if (iroot2(8ul) != 2u)
          throw new Exception("isqrt((ulong)(8))");

        if (iroot2(9ul) != 3u)
          throw new Exception("isqrt((ulong)(9))");

        if (iroot2(ulong.MaxValue) != 4294967295ul)
          throw new Exception("isqrt(ulong.MaxValue)");
      }

      { // test pow3
        // Cubing keeps the sign, so -3 gives -27, for the int, long and double overloads.
        if (pow3(3) != 27)
          throw new Exception("pow3 1");

        if (pow3(-3) != -27)
          throw new Exception("pow3 2");

        if (pow3(3L) != 27L)
          throw new Exception("pow3 3");

        if (pow3(-3L) != -27L)
          throw new Exception("pow3 4");

        if (pow3(3d) != 27d)
          throw new Exception("pow3 5");

        if (pow3(-3d) != -27d)
          throw new Exception("pow3 6");
      }

      { // test root3
        // The cube root of a negative number must be the negative real root. Results are compared
        // within 1e-14 because the double result need not be exact.
        if (root3(0d) != 0)
          throw new Exception("root3 0");

        if (Math.Abs(root3( 27d) - 3) > 1e-14)
          throw new Exception("root3 1");

        if (Math.Abs(root3(-27d) + 3) > 1e-14)
          throw new Exception("root3 2");
      }

      { // test iroot3
        // max_uint is the largest i whose cube fits in ulong. 2642245³ is
        // 18,446,724,184,312,856,125, which is below 2^64, while the next cube adds 3i²+3i+1,
        // about 2.09e13, and overflows. The final check expects this value for ulong.MaxValue.
        const uint max_uint = 2642245u;

        var n = (ulong) max_uint;

        for (uint i = 1; i <= n; ++i)
        {
          // The cast to ulong comes before the multiplications, so the cube is computed in 64
          // bits; uint arithmetic would wrap for i above 1625.
          var cb = (ulong) i * i * i;

          var rcb = iroot3(cb);

          if (rcb != i)
            throw new Exception("iroot3: i=" + format(i) + ", cb=" + format(rcb));

          // One less than a cube must floor to the previous root, which checks every cube boundary
          // exactly. For i = 1 this asks iroot3(0) to be 0.
          rcb = iroot3(cb - 1);

          if (rcb != (i - 1))
            throw new Exception("iroot3: i-1=" + format(i - 1) + ", cb=" + format(rcb));
        }

        n = ulong.MaxValue;

        if (iroot3(n) != max_uint)
          throw new Exception("iroot3");
      }
    }
  
    /// <summary>
    /// Returns 0 for any argument and ignores x.
    /// </summary>
    public static int q(int x)
    {
      return 0;
    }

    /// <summary>
    /// Exercises the array helpers in sequence: creation, Array.Resize, an overlapping Array.Copy,
    /// CopyTo, then array_insert of single values at the front and end, array_insert of another
    /// array, and array_delete_range.
    /// </summary>
    private static void array_test()
    {
      var a = array_create<int>(5);

      for (var i = 0; i < a.Length; ++i)
        a[i] = i;

      // Array.Resize allocates a new array and copies the old elements, so the four added slots
      // start as 0 until the loop below fills them.
      Array.Resize(ref a, a.Length + 4);

      for (var i = 0; i < a.Length; ++i)
        a[i] = i;

      // Source and destination overlap here. Array.Copy behaves as if the source range were saved
      // first, so elements 1..5 end up at 2..6 without being overwritten mid-copy.
      Array.Copy(a, 1, a, 2, 5);

      var b = new int[20];

      for (var i = 0; i < a.Length; ++i)
        b[i] = i + deca;

      b.CopyTo(a, 3);

      b = new int[3];

      for (var i = 0; i < a.Length; ++i)
        b[i] = i + hecto;

      array_insert(ref a,          0, 99           );
      array_insert(ref a, a.Length  , 77           );
      array_insert(ref a,          1, b            );
      array_delete_range(ref a  ,  2, 2            );
    }

    /// <summary>
    /// Loads every assembly referenced by the assemblies already in the domain and, for each type
    /// marked directly with PreinitializeAttribute, forces its static constructor to run.
    /// </summary>
    public static void initialize_all()
    {
      var loaded_assemblies =
        AppDomain.CurrentDomain.GetAssemblies()
          .ToList()
        ;

      // ToList has already materialised the reference list, so assemblies appended at the end of
      // the callback are not scanned for their own references. Only one level of references is
      // loaded.
      loaded_assemblies
        .SelectMany(x => x.GetReferencedAssemblies())
        .Distinct()
        .ToList()
        .ForEach (x =>
                  {
                    var a = AppDomain.CurrentDomain.Load(x);

                    if (a != null)
                    {
                      foreach (var t in a.GetTypes())
                      {
                        // Passing false ignores inherited attributes, so only types that carry the
                        // attribute themselves are initialised.
                        if (t.IsDefined(typeof(PreinitializeAttribute), false))
                        {
                          try
                          {
                            // RunClassConstructor runs a type initializer at most once. Any
                            // exception it raises is swallowed, so one failing type does not stop
                            // the scan.
                            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                          }
                          catch
                          {
                          }
                        }
                      }
  
                      loaded_assemblies.Add(a);
                    }
                  }
        );
    }

    /// <summary>
    /// Indexes 1, 2 and 3 select the x, y and z unit axes, and their negatives select the opposite
    /// directions. Any other index, including 0, gives the zero vector.
    /// </summary>
    public static Vector3D base_vector(int idx)
    {
      switch (idx)
      {
        case  1:  return new Vector3D(   1,   0,  0 );
        case  2:  return new Vector3D(   0,   1,  0 );
        case  3:  return new Vector3D(   0,   0,  1 );

        case -1:  return new Vector3D(  -1,   0,  0 );
        case -2:  return new Vector3D(   0,  -1,  0 );
        case -3:  return new Vector3D(   0,   0, -1 );
        default:  return new Vector3D();
      }
    }

    /// <summary>
    /// Vector3D is a struct, so Normalize changes only the parameter's copy. The caller's vector
    /// stays as it was, and the scaled copy is returned.
    /// </summary>
    public static Vector3D norm(Vector3D a)
    {
      a.Normalize();

      return a;
    }

    /// <summary>
    /// Queryable shell that keeps a provider and an expression tree and leaves all execution to the
    /// provider.
    /// </summary>
    protected class Query<T> : IQueryable<T>, IEnumerable<T>, IEnumerable, IQueryable, IOrderedQueryable<T>, IOrderedQueryable
    {
      QueryProvider provider;
      Expression    expression;

      public Query(QueryProvider provider)
      {
        if (provider == null)
          throw new ArgumentNullException("provider");

        this.provider = provider;
        // A query built from the provider alone uses itself as a constant expression. This
        // constant is the root that to_my_provider's root_replacer later recognises by its
        // provider.
        expression = Expression.Constant(this);
      }

      public Query(QueryProvider provider, Expression expression)
      {
        if (provider == null)
          throw new ArgumentNullException("provider");

        if (expression == null)
          throw new ArgumentNullException("expression");

        // The expression must produce an IQueryable<T>, so a tree with a different element type is
        // rejected with ArgumentOutOfRangeException.
        if (!typeof(IQueryable<T>).IsAssignableFrom(expression.Type))
          throw new ArgumentOutOfRangeException("expression");

        this.provider = provider;
        this.expression = expression;
      }

      Expression IQueryable                .Expression { get { return expression; } }
      Type       IQueryable                .ElementType     { get { return typeof(T); } }
      IQueryProvider IQueryable                .Provider { get { return provider; } }

      /// <summary>
      /// Each enumeration runs the whole expression again through the provider. The provider's
      /// result must be an IEnumerable&lt;T&gt;, or the cast throws InvalidCastException.
      /// </summary>
      public IEnumerator<T> GetEnumerator()
      {
        var exec = provider.Execute(expression);
                       
        IEnumerable<T> ie = (IEnumerable<T>) exec;

        return ie.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return ((IEnumerable)provider.Execute(expression)).GetEnumerator();
      }

      /// <summary>
      /// The text comes from the provider; to_my_provider always returns an empty string.
      /// </summary>
      public override string ToString()
      {
        return provider.GetQueryText(expression);
      }
    }

    protected static class TypeSystem
    {
      /// <summary>
      /// Returns T for a type that implements IEnumerable&lt;T&gt;. Otherwise it returns the type
      /// itself, so CreateQuery still gets a usable element type.
      /// </summary>
      internal static Type GetElementType(Type seqType)
      {
        Type ienum = FindIEnumerable(seqType);
        
        if (ienum == null) 
          return seqType;

        return ienum.GetGenericArguments()[0];
      }

      /// <summary>
      /// Search order: null and string are excluded (string would otherwise yield char), then
      /// arrays, then IEnumerable&lt;arg&gt; over each generic argument, then each interface
      /// recursively, and finally the base type chain up to object.
      /// </summary>
      static Type FindIEnumerable(Type seqType)
      {
        if (seqType == null || seqType == typeof(string))
          return null;

        if (seqType.IsArray)
          return typeof(IEnumerable<>).MakeGenericType(seqType.GetElementType());

        if (seqType.IsGenericType)
        {
          foreach (Type arg in seqType.GetGenericArguments())
          {
            Type ienum = typeof(IEnumerable<>).MakeGenericType(arg);

            if (ienum.IsAssignableFrom(seqType)) 
              return ienum;
          }
        }

        Type[] ifaces = seqType.GetInterfaces();

        if (ifaces.Length > 0)
        {
          foreach (Type iface in ifaces)
          {
            Type ienum = FindIEnumerable(iface);

            if (ienum != null) 
              return ienum;
          }
        }

        if (seqType.BaseType != null && seqType.BaseType != typeof(object))
          return FindIEnumerable(seqType.BaseType);

        return null;
      }
    }

    /// <summary>
    /// Implements IQueryProvider by routing both Execute overloads to the single abstract Execute
    /// and by wrapping new expressions in Query&lt;S&gt;.
    /// </summary>
    protected abstract class QueryProvider : IQueryProvider
    {
      protected QueryProvider() 
      { 
      }

      IQueryable<S> IQueryProvider.CreateQuery<S>(Expression expression)
      {
        return new Query<S>(this, expression);
      }

      /// <summary>
      /// The non-generic overload builds Query&lt;&gt; through reflection. A constructor failure
      /// arrives wrapped in TargetInvocationException, so the inner exception is thrown instead,
      /// and callers see the same exception type as the generic path.
      /// </summary>
      IQueryable IQueryProvider.CreateQuery(Expression expression)
      {
        Type t = TypeSystem.GetElementType(expression.Type);

        try
        {
          return (IQueryable) Activator.CreateInstance(typeof(Query<>).MakeGenericType(t), new object[] { this, expression });
        }
        catch (TargetInvocationException tie)
        {
          throw tie.InnerException;
        }
      }

      /// <summary>
      /// The untyped result is cast to S, so a mismatch surfaces here as InvalidCastException.
      /// </summary>
      S IQueryProvider.Execute<S>(Expression expression)
      {
        return (S) Execute(expression);
      }

      object IQueryProvider.Execute(Expression expression)
      {
        return Execute(expression);
      }

      public abstract string GetQueryText(Expression expression);
      public abstract object Execute(Expression expression);
    }

    /// <summary>
    /// Provider over a fixed in-memory sequence. The static interceptor is built once for each
    /// closed T and is shared by every instance of that T.
    /// </summary>
    protected class to_my_provider<T> : QueryProvider
    {
      static ExpressionInterceptor interceptor = get_interceptor();

      /// <summary>
      /// Replaces any constant IQueryable owned by this provider instance with the replacement
      /// expression. Constants owned by other providers pass through unchanged.
      /// </summary>
      private class root_replacer : ExpressionVisitor
      {
        public QueryProvider provider;
        public Expression    replacement;

        protected override Expression VisitConstant(ConstantExpression node)
        {
          var q = node.Value as IQueryable;

          if (q != null && q.Provider == provider)
            return replacement;

          return base.VisitConstant(node);
        }
      }

      /// <summary>
      /// Builds the rewriting visitor. Every Unary, Binary and MethodCall node is checked for Dim,
      /// string equality is made case-insensitive, and string searches and string-keyed orderings
      /// are redirected to the ci_ helpers.
      /// </summary>
      static ExpressionInterceptor get_interceptor()
      {
        ExpressionInterceptor icept = new ExpressionInterceptor();

        // repatch to check dim
        {
          icept.Unary  += check_dim_unary ();
          icept.Binary += check_dim_binary();
          icept.MethodCall += check_dim_method();
        }

        // replace == with ci_equal_s
        icept.Binary += bin =>
                        {
                          var t = bin.Method?.DeclaringType;

                          if (bin.NodeType == ExpressionType.Equal    && t == typeof(string) && 
                              bin.Left.Type == typeof(string) && bin.Right.Type == typeof(string) 
                             )
                            return Expression.Call(typeof(ts_tools).GetMethod("ci_equal_s"), bin.Left, bin.Right);

                          if (bin.NodeType == ExpressionType.NotEqual && t == typeof(string) && 
                              bin.Left.Type == typeof(string) && bin.Right.Type == typeof(string)
                             )
                            return Expression.Not(Expression.Call(typeof(ts_tools).GetMethod("ci_equal_s"), bin.Left, bin.Right));

                          return bin;
                        };

        // add ci_comparer
        icept.MethodCall += meth =>
                            {
                              var t = meth.Method?.DeclaringType; // classe contenant la méthode appelée

                              if (t == typeof(string))
                                switch (meth.Method.Name)
                                {
                                  case "StartsWith":  return Expression.Call(typeof(ts_tools).GetMethod("ci_start_s"   ), meth.Object, meth.Arguments[0]);
                                  case "EndsWith":    return Expression.Call(typeof(ts_tools).GetMethod("ci_end_s"     ), meth.Object, meth.Arguments[0]);
                                  case "Contains":    return Expression.Call(typeof(ts_tools).GetMethod("ci_contains_s"), meth.Object, meth.Arguments[0]);
                                }

                              if (t == typeof(Queryable) || t == typeof(Enumerable)) 
                                switch (meth.Method.Name)
                                {
                                  // An ordering call whose two generic arguments end with a string
                                  // key is rebuilt with a third argument, ci_comparer_s.
                                  // Expression.Call then resolves the comparer-taking overload of
                                  // the same method. Keys of other types break out and keep the
                                  // original call.
                                  case "OrderBy"          : 
                                  case "ThenBy"           : 
                                  case "OrderByDescending": 
                                  case "ThenByDescending" : 
                                    { 
                                      // T = type of source enumeration item
                                      var tt = meth.Method.GetGenericArguments();

                                      if (tt.Length == 2 && tt[1] == typeof(string))
                                      { 
                                        var x = Expression.Constant(ci_comparer_s);

                                        return Expression.Call(meth.Method.DeclaringType, meth.Method.Name, tt, meth.Arguments[0], meth.Arguments[1], x);
                                      }

                                      break;
                                    }
                                }

                              return meth;
                            };

        return icept;
      }
            
      /// <summary>
      /// Sequence that every executed query runs against.
      /// </summary>
      IEnumerable<T> ee;

      public to_my_provider(IEnumerable<T> e) 
      { 
        ee = e; 
      }

      public override string GetQueryText(Expression expression)
      {
        return string.Empty;
      }

      /// <summary>
      /// The query root is replaced with Queryable.AsQueryable over a parameter p, the tree is
      /// rewritten by the interceptor, and the result is compiled into a delegate and invoked with
      /// ee. The tree is compiled again on every call. The body's type must be reference-assignable
      /// to IEnumerable, so only sequence-valued queries are accepted by Expression.Lambda.
      /// </summary>
      public override object Execute(Expression expression)
      {
        var p = Expression.Parameter(typeof(IEnumerable));

        var src = Expression.Call(typeof(Queryable), "AsQueryable", new[] { typeof(T) }, Expression.Convert(p, typeof(IEnumerable<T>)));

        var ex = interceptor.Visit(new root_replacer { provider = this, replacement = src }.Visit(expression));

        var fa = Expression.Lambda<Func<IEnumerable, IEnumerable>>(ex, p);

        var fe= fa.Compile();

        var ie = fe(ee);

        return ie;
      }

      /// <summary>
      /// Rejects any call that returns Dim or passes a Dim argument by throwing before the tree is
      /// compiled.
      /// </summary>
      private static Func<MethodCallExpression, MethodCallExpression> check_dim_method()
      {
        return meth =>
        {
          if (meth.Method?.ReturnType == typeof(Dim))
            throw new Exception("Dim not (yet) supported");

          var lp = meth.Arguments.Where(m => m.Type == typeof(Dim)).Count();

          if (lp > 0)
            throw new Exception("Dim not (yet) supported");

          return meth;
        };
      }

      /// <summary>
      /// Rejects a binary node when its operator method returns Dim or when either operand is of
      /// type Dim.
      /// </summary>
      private static Func<BinaryExpression, Expression> check_dim_binary()
      {
        return bin =>
        {
          if (bin.Method?.ReturnType == typeof(Dim) || bin.Left.Type == typeof(Dim) || bin.Right.Type == typeof(Dim))
            throw new Exception("Dim not (yet) supported");

          return bin;
        };
      }

      /// <summary>
      /// Rejects a unary node when its operator method returns Dim or when its operand is of type
      /// Dim.
      /// </summary>
      private static Func<UnaryExpression, UnaryExpression> check_dim_unary()
      {
        return un =>
        {
          if (un.Method?.ReturnType == typeof(Dim) || un.Operand.Type == typeof(Dim))
            throw new Exception("Dim not (yet) supported");

          return un;
        };
      }
    }

    /// <summary>
    /// Registry of elements built once at registration time and kept in insertion order, each with
    /// a key and an extra value.
    /// </summary>
    public class to_factory<T_extra, T_element>
    {
      protected class to_element
      {
        public string key;

        public T_extra extra;
        public T_element element;
      }

      protected List<to_element> l = new List<to_element>();

      public void register(string key, T_extra extra, Func<string, T_extra, T_element> f_create)
      {
        // f_create runs immediately with the key and extra value. Duplicate keys are not rejected;
        // both entries are kept.
        l.Add(new to_element() { key = key, extra = extra, element = f_create(key, extra) });
      }

      /// <summary>
      /// Returns the first entry whose key matches by ordinal, case-sensitive equality. When
      /// nothing matches, extra and element keep the caller's values and the result is false.
      /// </summary>
      public bool find(string key, ref T_extra extra, ref T_element element)
      {
        foreach (var e in l)
          if (e.key == key)
          {
            extra   = e.extra;
            element = e.element;

            return true;
          }

        return false;
      }

      /// <summary>
      /// Visits entries in registration order and stops at the first callback that returns true.
      /// The result tells whether any callback did; an empty list gives false.
      /// </summary>
      public bool do_all(Func<string, T_extra, T_element, bool> f)
      {
        foreach (var e in l)
          if (f(e.key, e.extra, e.element))
            return true;

        return false;
      }
    }

    /// <summary>
    /// Keeps a SolidBrush and a Pen matching the stored Color. Both stay null until color is first
    /// assigned.
    /// </summary>
    public class to_color_ex
    {
      protected Color   _color;

      /// <summary>
      /// Each assignment disposes the previous brush and pen before creating new ones, so objects
      /// read from brush or pen earlier must not be used after color changes.
      /// </summary>
      public Color   color  { get { return _color; } set { _color = value; if (brush != null) { brush.Dispose(); } brush = new SolidBrush (value); if (pen != null) { pen.Dispose(); } pen = new Pen (value); } }
      public Brush   brush { get; protected set; }
      public Pen     pen { get; protected set; }

      public static implicit operator to_color_ex(Color c)
      {
        return new to_color_ex() { color = c };
      }
    }

    public class to_font_ex
    {
      protected Font     _font;

      // set exclusively by to_font_ex.font.set()
      public float char_width { get; protected set; }

      /// <summary>
      /// Disposes the current font and stores the new one. A sample string, doubled four times into
      /// 16 copies, is then measured on a 10240-pixel-wide bitmap as tall as the font, and its
      /// bounding width divided by its length becomes char_width, an average per-character width.
      /// </summary>
      public Font    font { get { return _font; } set { if (font != null) { font.Dispose(); } _font = value; var m = "<Mm.:<|>,;Ww>"; m += m; m += m; m += m; m += m; var cr = new CharacterRange[] { new CharacterRange(0, m.Length) }; var sf = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox | StringFormatFlags.NoClip); sf.SetMeasurableCharacterRanges(cr); using (var g = Graphics.FromImage(new Bitmap(10240, _font.Height))) { var r = g.MeasureCharacterRanges(m, _font, new RectangleF(0, 0, 10240, _font.Height), sf); var rf = r[0].GetBounds(g); char_width = rf.Width / m.Length; } } }

      /// <summary>
      /// Converting from a Font goes through the font setter, so char_width is measured at
      /// conversion time.
      /// </summary>
      public static implicit operator to_font_ex(Font f)
      {
        return new to_font_ex () { font = f };
      }
    }

    public partial class to_text_attrib : ti_ini_dict
    {
      private const string en_font   = "font";
      private const string en_size   = "size";
      private const string en_style  = "style";
      private const string en_back   = "back";
      private const string en_back_1 = "color_back";
      private const string en_fore   = "fore" ;
      private const string en_fore_1 = "color_fore" ;

      public string                   font;
      public float                    size;
      public FontStyle                style;
      public Color                    back;
      public Color                    fore;

      /// <summary>
      /// Defaults to Consolas at 11.25 points, regular style, black text on a transparent
      /// background.
      /// </summary>
      public to_text_attrib() : this("Consolas", 11.25f, FontStyle.Regular, Color.Transparent, Color.Black)
      {
      }

      public to_text_attrib(string fn, float fs, FontStyle s, Color b, Color f)
      {
        font  = fn;
        size  = fs;
        style = s;
        back  = b;
        fore  = f;
      }

      /// <summary>
      /// Copies the five attribute fields into a new instance. Color and FontStyle are value types
      /// and strings cannot change, so the copy does not share mutable state in these fields.
      /// </summary>
      public to_text_attrib clone()
      {
        var x = new to_text_attrib();

        x.font  = font;
        x.size  = size;
        x.style = style;
        x.back  = back;
        x.fore  = fore;

        return x;
      }

    }
  }
}
