// Stand-in for an EF6 provider for MySQL, which no registry serves: the DbProviderServices that EF loads for the
// invariant name MySqlConnector, a manifest with the store types of demodisModel.ssdl, and SQL for the command
// trees that this service's queries and inserts produce (scan, filter, project, limit, inner join; insert with the
// identity read back), executed by MySqlConnector. Any other shape throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using MySqlConnector;

namespace TELMEVIK.Facade.WS.Timbrado.Stubs
{
    public class MySqlProviderServices : DbProviderServices
    {
        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection Connection)
        {
            // This stub always returns 5.7, whereas a real EF6 provider derives the manifest token
            // from the server version of the given connection.
            return "5.7";
        }

        protected override DbProviderManifest GetDbProviderManifest(string ManifestToken)
        {
            return new MySqlProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest Manifest, DbCommandTree CommandTree)
        {
            MySqlCommand Command = new MySqlCommand();
            Command.CommandText = new MySqlGenerator(Command).Generate(CommandTree);
            foreach (string Name in CommandTree.Parameters.Select(p => p.Key))
            {
                Command.Parameters.Add(new MySqlParameter() { ParameterName = Name });
            }
            return CreateCommandDefinition(Command);
        }
    }

    class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        const string Precision = "<FacetDescriptions><Precision Minimum='0' Maximum='6' DefaultValue='0' Constant='false'/></FacetDescriptions>";
        const string Length = "<MaxLength DefaultValue='2147483647' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/>";
        const string Xml = "<ProviderManifest Namespace='MySql' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>" +
            "<Type Name='int' PrimitiveTypeKind='Int32'/><Type Name='bigint' PrimitiveTypeKind='Int64'/><Type Name='tinyint' PrimitiveTypeKind='SByte'/>" +
            "<Type Name='double' PrimitiveTypeKind='Double'/><Type Name='varchar' PrimitiveTypeKind='String'><FacetDescriptions>" + Length + "<Unicode DefaultValue='true' Constant='true'/></FacetDescriptions></Type>" +
            "<Type Name='longblob' PrimitiveTypeKind='Binary'><FacetDescriptions>" + Length + "</FacetDescriptions></Type>" +
            "<Type Name='datetime' PrimitiveTypeKind='DateTime'>" + Precision + "</Type><Type Name='date' PrimitiveTypeKind='DateTime'>" + Precision + "</Type>" +
            "<Type Name='time' PrimitiveTypeKind='Time'>" + Precision + "</Type></Types><Functions/></ProviderManifest>";

        public MySqlProviderManifest()
            : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        protected override XmlReader GetDbInformation(string InformationType)
        {
            // This stub returns null for every information type, whereas a real provider returns
            // XML readers for its store schema definition and mapping.
            return null;
        }

        public override TypeUsage GetEdmType(TypeUsage StoreType)
        {
            // Maps by primitive kind alone and drops facets such as MaxLength or Precision, which
            // a real provider carries over.
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)StoreType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage EdmType)
        {
            PrimitiveTypeKind Kind = ((PrimitiveType)EdmType.EdmType).PrimitiveTypeKind;
            // Takes the first type of the same primitive kind and copies no facets, whereas a real
            // provider also uses facets such as MaxLength and Precision to choose and size the
            // store type.
            return TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().First(t => t.PrimitiveTypeKind == Kind));
        }
    }

    class MySqlGenerator
    {
        class Select
        {
            public string From, Columns, Limit;
            public List<string> Where = new List<string>();
            public Func<IList<string>, string> Column;

            public override string ToString()
            {
                return "SELECT " + (Columns ?? "*") + " FROM " + From + (Where.Count > 0 ? " WHERE " + string.Join(" AND ", Where) : "") + (Limit == null ? "" : " LIMIT " + Limit);
            }
        }

        static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>()
        {
            { DbExpressionKind.And, "AND" }, { DbExpressionKind.Or, "OR" }, { DbExpressionKind.Equals, "=" }, { DbExpressionKind.NotEquals, "<>" },
            { DbExpressionKind.GreaterThan, ">" }, { DbExpressionKind.GreaterThanOrEquals, ">=" }, { DbExpressionKind.LessThan, "<" }, { DbExpressionKind.LessThanOrEquals, "<=" }
        };

        static readonly PrimitiveTypeKind[] Integers = { PrimitiveTypeKind.SByte, PrimitiveTypeKind.Byte, PrimitiveTypeKind.Int16, PrimitiveTypeKind.Int32, PrimitiveTypeKind.Int64 };

        MySqlCommand Command;
        Dictionary<string, Func<IList<string>, string>> Variables = new Dictionary<string, Func<IList<string>, string>>();
        int Aliases;

        public MySqlGenerator(MySqlCommand Command)
        {
            this.Command = Command;
        }

        static string Name(string Identifier)
        {
            return "`" + Identifier.Replace("`", "``") + "`";
        }

        public string Generate(DbCommandTree Tree)
        {
            if (Tree is DbQueryCommandTree Query)
                return Relation(Query.Query).ToString();
            DbInsertCommandTree Insert = Tree as DbInsertCommandTree;
            if (Insert == null)
                throw new NotSupportedException(Tree.CommandTreeKind.ToString());
            string Table = Name(((DbScanExpression)Insert.Target.Expression).Target.Name);
            Variables[Insert.Target.VariableName] = p => Name(p[0]);
            List<DbSetClause> Clauses = Insert.SetClauses.Cast<DbSetClause>().ToList();
            string Sql = "INSERT INTO " + Table + " (" + string.Join(", ", Clauses.Select(c => Expression(c.Property))) + ") VALUES (" + string.Join(", ", Clauses.Select(c => Expression(c.Value))) + ")";
            if (Insert.Returning is DbNewInstanceExpression Returning)
            {
                string Key = Expression(Returning.Arguments[0]);
                Sql += "; SELECT " + Key + " FROM " + Table + " WHERE row_count() > 0 AND " + Key + " = last_insert_id()";
            }
            return Sql;
        }

        Select Bind(DbExpressionBinding Binding)
        {
            Select Result = Relation(Binding.Expression);
            if (Result.Columns != null || Result.Limit != null)
            {
                string Alias = "t" + ++Aliases;
                Result = new Select() { From = "(" + Result + ") AS " + Alias, Column = p => Alias + "." + Name(p[0]) };
            }
            Variables[Binding.VariableName] = Result.Column;
            return Result;
        }

        Select Relation(DbExpression Expr)
        {
            Select Result;
            switch (Expr)
            {
                case DbScanExpression Scan:
                    string Alias = "t" + ++Aliases;
                    return new Select() { From = Name(Scan.Target.Name) + " AS " + Alias, Column = p => Alias + "." + Name(p[0]) };
                case DbFilterExpression Filter:
                    Result = Bind(Filter.Input);
                    Result.Where.Add(Expression(Filter.Predicate));
                    return Result;
                case DbProjectExpression Project when Project.Projection is DbNewInstanceExpression Row:
                    Result = Bind(Project.Input);
                    ReadOnlyMetadataCollection<EdmProperty> Properties = ((RowType)Row.ResultType.EdmType).Properties;
                    Result.Columns = string.Join(", ", Row.Arguments.Select((a, i) => Expression(a) + " AS " + Name(Properties[i].Name)));
                    return Result;
                case DbLimitExpression Limit when !Limit.WithTies:
                    Result = Relation(Limit.Argument);
                    if (Result.Limit != null)
                        throw new NotSupportedException("LIMIT");
                    Result.Limit = Expression(Limit.Limit);
                    return Result;
                case DbJoinExpression Join when Join.ExpressionKind == DbExpressionKind.InnerJoin:
                    Select Left = Bind(Join.Left), Right = Bind(Join.Right);
                    return new Select()
                    {
                        From = Left.From + " INNER JOIN " + Right.From + " ON " + Expression(Join.JoinCondition),
                        Where = Left.Where.Concat(Right.Where).ToList(),
                        Column = p => (p[0] == Join.Left.VariableName ? Left : Right).Column(p.Skip(1).ToList())
                    };
            }
            throw new NotSupportedException(Expr.ExpressionKind.ToString());
        }

        string Expression(DbExpression Expr)
        {
            if (Operators.TryGetValue(Expr.ExpressionKind, out string Operator))
                return "(" + Expression(((DbBinaryExpression)Expr).Left) + " " + Operator + " " + Expression(((DbBinaryExpression)Expr).Right) + ")";
            switch (Expr)
            {
                case DbPropertyExpression _:
                    List<string> Path = new List<string>();
                    for (; Expr is DbPropertyExpression Member; Expr = Member.Instance)
                        Path.Insert(0, Member.Property.Name);
                    return Variables[((DbVariableReferenceExpression)Expr).VariableName](Path);
                case DbConstantExpression Constant:
                    string Name = "c" + Command.Parameters.Count;
                    Command.Parameters.AddWithValue(Name, Constant.Value);
                    return "@" + Name;
                case DbParameterReferenceExpression Parameter:
                    return "@" + Parameter.ParameterName;
                case DbNullExpression _:
                    return "NULL";
                case DbIsNullExpression IsNull:
                    return "(" + Expression(IsNull.Argument) + " IS NULL)";
                case DbNotExpression Not:
                    return "(NOT " + Expression(Not.Argument) + ")";
                case DbCastExpression Cast when Integers.Contains(Kind(Cast)) && Integers.Contains(Kind(Cast.Argument)):
                    return Expression(Cast.Argument);
            }
            throw new NotSupportedException(Expr.ExpressionKind.ToString());
        }

        static PrimitiveTypeKind Kind(DbExpression Expr)
        {
            return ((PrimitiveType)Expr.ResultType.EdmType).PrimitiveTypeKind;
        }
    }
}
